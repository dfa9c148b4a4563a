using UnityEngine;

/// <summary>
/// Feeds the animator the facing and speed, and turns the rotation point, when there is one, so that
/// its local +y faces the same way: the player's weapon holder, which keeps the attack point in front.
/// </summary>
public class AnimationRotaionScript : MonoBehaviour
{
    [SerializeField] private Transform rotationPoint;

    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void UpdateAnimation(Vector2 movement, Vector2 direction)
    {
        animator.SetFloat("Horizontal", direction.x);
        animator.SetFloat("Vertical", direction.y);
        animator.SetFloat("Speed", movement.magnitude);
        if (rotationPoint != null && direction != Vector2.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
            rotationPoint.rotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
