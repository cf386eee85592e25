/*
 * Wires a button so each click announces its serialized Atlas through Eventon and, when a UIShop
 * dialog exists, switches that dialog to the same Atlas.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnTab : MonoBehaviour 
{
    private Button mBtn;
    [SerializeField] private Atlas shop;

    /// <summary>
    /// Looks up the Button once and caches it; it stays null on objects without one, so OnEnable
    /// then adds no listener.
    /// </summary>
    private Button Btn
    {
        get
        {
            if (mBtn == null && GetComponent<Button>())
            {
                mBtn = GetComponent<Button>();
            }
            return mBtn;
        }
    }

    private void OnEnable() 
    {
        if (Btn != null)
        {
            // The listener of an earlier enable is dropped, so one click switches the tab once.
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(() => 
            {
                Eventon<Atlas>.Trigger(shop);
                UIShop dialog = Dialog<UIShop>.Instance;
                if (dialog != null)
                {
                    dialog.SetShop(shop);
                }
            });
        }
    }
}
