/*
 * Shop button for one in-app product, picked by an index into the purchasing manager's product
 * list. Display stores the index and fills in the coin value, price text and remove-ads icon. A
 * click subscribes a handler to IAP_STATE events and then calls Buy. When a DONE state arrives,
 * the handler adds the product's coin value, turns ads off for remove-ads products and shows the
 * unlocked dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseAdapter : MonoBehaviour
{
	private PurchasingManager mPurchaseMng;
	private CurrencyManager mCurrencyMng;
	private GameManager mGameMng;
	private Button mButton;
	private int index;
	[SerializeField] private Text txtValue;
	[SerializeField] private Text txtPrice;
	[SerializeField] private Image icoRemoveAds;
	/// <summary>
	/// Each manager lookup caches the singleton the first time it is non-null. Until then it keeps
	/// returning null, which the IsNull checks guard against.
	/// </summary>
	private PurchasingManager PurchaseMng { get { if (mPurchaseMng == null && Singleton<PurchasingManager>.Instance != null) mPurchaseMng = Singleton<PurchasingManager>.Instance; return mPurchaseMng; } }
	private CurrencyManager CurrencyMng { get { if (mCurrencyMng == null && Singleton<CurrencyManager>.Instance != null) mCurrencyMng = Singleton<CurrencyManager>.Instance; return mCurrencyMng; } }
	private GameManager GameMng { get { if (mGameMng == null && Singleton<GameManager>.Instance != null) mGameMng = Singleton<GameManager>.Instance; return mGameMng; } }
	private Button Button { get { if (mButton == null && GetComponent<Button>()) mButton = GetComponent<Button>(); return mButton; } }

	#region Built-in functions
	private void OnEnable()
	{
		if (Button.IsNull()) return;
		// Removing before adding leaves a single OnPurchase listener even when the object is
		// enabled many times.
		Button.onClick.RemoveListener(OnPurchase);
		Button.onClick.AddListener(OnPurchase);
	}
	private void OnPurchase()
	{
		if (PurchaseMng.IsNull()) return;
		// The handler is attached before Buy runs, so a DONE raised during Buy still reaches it.
		// Any other state is ignored.
		Eventon<IAP_STATE>.EventDynamic += delegate (IAP_STATE state)
		{
			if (state != IAP_STATE.DONE)
				return;
			int currency = PurchaseMng.products[index].value;
			if (!CurrencyMng.IsNull()) CurrencyMng.Collect(Currency.coin, currency);
			if (PurchaseMng.products[index].isRemoveAds) GameMng.EnableAds(false);
			UIUnlocked.Show();
			Dialog<UIUnlocked>.Instance.Display("Many collected", GameConfig.GetCurrency(currency), Color.yellow);
		};
		PurchaseMng.Buy(index);
	}
	#endregion

	#region Custom functions
	public void Display(int index)
	{
		// The index is stored before the manager check, so a later click uses this product even if
		// the manager was not ready yet.
		this.index = index;
		if (PurchaseMng.IsNull()) return;
		int currency = PurchaseMng.products[index].value;
		if (txtValue != null) txtValue.text = GameConfig.GetCurrency(currency);
		if (txtPrice != null) txtPrice.text = PurchaseMng.products[index].price;
		if (icoRemoveAds.IsNull()) return;
		// The icon is hidden first and shown only for remove-ads products, so a reused button does
		// not keep the icon from an earlier index.
		icoRemoveAds.gameObject.SetActive(false);
		if (PurchaseMng.products[index].isRemoveAds)
			icoRemoveAds.gameObject.SetActive(true);
	}
	#endregion
}
