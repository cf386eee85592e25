/*
 * Product list dialog: on each enable it makes sure the content holds one purchase adapter per
 * product of the purchasing manager and wires the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPurchase : Dialog<UIPurchase> {
    // 객체 참조
    PurchasingManager mPurchaseMng;
    [SerializeField] Button btnClose;
    [SerializeField] Transform content;

    // 멤버 변수 접근
    PurchasingManager PurchaseMng {
        get {
            // Caches the singleton once found; while it is missing, InitAdapter returns without
            // building anything.
            if (mPurchaseMng == null && Singleton<PurchasingManager>.Instance != null) {
                mPurchaseMng = Singleton<PurchasingManager>.Instance;
            }
            return mPurchaseMng;
        }
    }

    public static void Show() { Open(); }
    void OnEnable() {
        // Runs on every enable; adapters from an earlier opening stay and only missing ones are
        // added.
        InitAdapter();
        if (btnClose != null) {
            btnClose.onClick.RemoveListener(OnClose);
            btnClose.onClick.AddListener(OnClose);
        }
    }

    void InitAdapter() {
        if (PurchaseMng == null || content == null)
            return;

        int count = PurchaseMng.products.Length;
        string key = "Prefab/UI/Common/purchase_adapter";
        // Counting starts at the adapters already under content: with 3 products and 1 adapter
        // present, only indices 1 and 2 are spawned, each shown through Display with its index.
        for (int i = content.GetComponentsInChildren<PurchaseAdapter>().Length; i < count; i++) {
            GameObject item = ObjectManager.Call<GameObject>(PurchaseMng.transform,
                content.position,
                key, true);
                // Spawned under the purchasing manager, then moved into content and reset to unit
                // scale at the content position.
                item.transform.SetParent(content, true);
                item.transform.localScale = Vector3.one;
                item.transform.position = content.position;

            PurchaseAdapter purchaseAdapter = item.GetComponent<PurchaseAdapter>();
            if (purchaseAdapter != null) {
                purchaseAdapter.Display(i);
            }
        }
    }

    public void OnClose() {
        Close();
    }
}
