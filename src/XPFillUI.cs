/*
 * Updates an Image fill from XPManager whenever OnXpChanged fires. Subscribing in Start relies on
 * XPManager.Instance having been set during Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPFillUI : MonoBehaviour
{
    [SerializeField] private Image image;

    void Start()
    {
          XPManager.Instance.OnXpChanged += XpManager_OnXpChanged;
    }
    private void XpManager_OnXpChanged(object sender,System.EventArgs e)
    {
        Debug.Log(XPManager.Instance.GetXpPercentage());
        image.fillAmount = XPManager.Instance.GetXpPercentage();
    }
}
