using System;
using UnityEngine;

/// <summary>
/// The trigger box of a room: tells listeners when the player walks in or out.
/// </summary>
public class RoomScript : MonoBehaviour
{
    [SerializeField] private int index;

    public class OnRoomChangedEventArgs : EventArgs
    {
        public int index;
        public bool isInBox;
    }
    public event EventHandler<OnRoomChangedEventArgs> OnRoomChanged;

    public int GetRoomIndex()
    {
        return index;
    }

    public void SetRoomIndex(int newIndex)
    {
        index = newIndex;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            OnRoomChanged?.Invoke(this, new OnRoomChangedEventArgs { index = index, isInBox = true });
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            OnRoomChanged?.Invoke(this, new OnRoomChangedEventArgs { index = index, isInBox = false });
        }
    }
}
