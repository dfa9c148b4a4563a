using UnityEngine;

/// <summary>
/// Left in a cleared boss room; touching it takes the player to the next level.
/// </summary>
public class Portal : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            RoomGenerator.Instance.NextLevel();
        }
    }
}
