using UnityEngine;

/// <summary>
/// A room's mark on the minimap.
/// </summary>
public class MinimapRoom : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
