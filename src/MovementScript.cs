using UnityEngine;

/// <summary>
/// Walks the player by the movement axes, dodges on Space, and pushes the player back when hit,
/// with a short time of invincibility after.
/// </summary>
public class MovementScript : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private float dodgeSpeed;
    [SerializeField] private float dodgeDuration;
    [SerializeField] private float knockbackSpeed;
    [SerializeField] private float knockbackDuration;
    [SerializeField] private float invincibleDuration;

    private AnimationRotaionScript animationRotaionScript;
    private Vector2 movement;
    private Vector2 facing = Vector2.down;
    private Vector2 hitDirection;
    private float speedMultiplier = 1f;
    private float dodgeEndTime;
    private float knockbackEndTime;
    private float invincibleEndTime;

    void Awake()
    {
        animationRotaionScript = GetComponent<AnimationRotaionScript>();
    }

    void Update()
    {
        movement = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")).normalized;
        if (movement != Vector2.zero)
        {
            facing = movement;
        }
        if (Input.GetKeyDown(KeyCode.Space) && !IsDoging())
        {
            dodgeEndTime = Time.time + dodgeDuration;
        }
        animationRotaionScript.UpdateAnimation(movement, facing);
    }

    void FixedUpdate()
    {
        if (Time.time < knockbackEndTime)
        {
            transform.Translate(hitDirection * knockbackSpeed * Time.deltaTime);
        }
        else if (IsDoging())
        {
            transform.Translate(facing * dodgeSpeed * Time.deltaTime);
        }
        else
        {
            transform.Translate(movement * speed * speedMultiplier * Time.deltaTime);
        }
    }

    public bool IsDoging()
    {
        return Time.time < dodgeEndTime;
    }

    public bool IsInvincible()
    {
        return Time.time < invincibleEndTime;
    }

    /// <summary>
    /// Pushes the player along direction for a moment and starts the invincibility window.
    /// </summary>
    public void IsHit(Vector2 direction)
    {
        hitDirection = direction;
        knockbackEndTime = Time.time + knockbackDuration;
        invincibleEndTime = Time.time + invincibleDuration;
    }

    /// <summary>
    /// sign 1 multiplies the speed multiplier by multiplier, -1 divides it again, for armor and
    /// artifacts put on and taken off.
    /// </summary>
    public void ChangeSpeedMultiplier(float multiplier, int sign)
    {
        if (sign > 0)
        {
            speedMultiplier *= multiplier;
        }
        else
        {
            speedMultiplier /= multiplier;
        }
    }
}
