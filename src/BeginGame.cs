/*
 * Starts a run once a starter weapon is picked. SetId records the chosen index. AssignWeapon does
 * nothing until then; after that it equips starterWeapons[id], resets the rooms, hides this object
 * and raises OnGameStarted.
 */
using UnityEngine;
using System;

public class BeginGame : MonoBehaviour
{
    int id;
    bool isSelected;
    [SerializeField] Item[] starterWeapons;
    
    public static BeginGame Instance {get;private set;}

    public event EventHandler OnGameStarted;

    public void SetId(int id)
    {
        this.id=id;
        isSelected=true;
    }
    public void AssignWeapon()
    {
        if (isSelected)
        {
            InventoryManager.Instance.SetStarterWeapon(starterWeapons[id]);
            InventoryManager.Instance.AssignStarterWeapon();
            RoomGenerator.Instance.ResetAll();
            gameObject.SetActive(false);
             OnGameStarted?.Invoke(this, EventArgs.Empty);
        }

    }

    void Awake()
    {
        Instance = this;
    }
}
