/*
 * One cell in the shop grid, showing an item from whichever Atlas category the shop dialog
 * reports. Display first blanks the cell through Refresh. It then shows the item's image for the
 * current category, sets its price, name and stat bonus, and marks it locked or equipped. A click
 * passes the cell's index, price and name to the shop dialog, shows the select frame and equips
 * the item if it is unlocked and not yet equipped. While shown, the cell returns itself to its
 * ObjectPooling component on any Atlas event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopAdapter : ToggleBehaviour
{
	private CharacterManager mCharacterMng;
	private EquiptmentManger mEquiptmentMng;
	private ObjectPooling mPooling;
	private Button mBtn;
	/// <summary>
	/// itemName, index and price hold the last displayed item and are what the click sends to
	/// UIShop.Select. Skin and face set itemName to null.
	/// </summary>
	private string itemName;
	private int index;
	private int price;
	[SerializeField] private Text txtPrice;
	[SerializeField] private Text txtValue;
	[SerializeField] private Image icoPrice;
	[SerializeField] private Image icoValue;
	[SerializeField] private Image icoSelect;
	/// <summary>
	/// Each AtlasLayout holds one category's images. mid is the main image, and left and right are
	/// side pieces that only shirt and pant use.
	/// </summary>
	[SerializeField] private AtlasLayout skin;
	[SerializeField] private AtlasLayout face;
	[SerializeField] private AtlasLayout hair;
	[SerializeField] private AtlasLayout shirt;
	[SerializeField] private AtlasLayout glove;
	[SerializeField] private AtlasLayout pant;
	[SerializeField] private AtlasLayout shoe;
	/// <summary>
	/// sprHp is the bonus icon for shirt and pant; sprPower is the one for hair, gloves and shoes.
	/// </summary>
	[SerializeField] private Sprite sprHp;
	[SerializeField] private Sprite sprPower;
	private CharacterManager CharacterMng { get { if (mCharacterMng == null && Singleton<CharacterManager>.Instance != null) mCharacterMng = Singleton<CharacterManager>.Instance; return mCharacterMng; } }
	private EquiptmentManger EquiptmentMng { get { if (mEquiptmentMng == null && Singleton<EquiptmentManger>.Instance != null) mEquiptmentMng = Singleton<EquiptmentManger>.Instance; return mEquiptmentMng; } }
	/// <summary>
	/// Found on the same GameObject. When it is absent, Return does nothing.
	/// </summary>
	private ObjectPooling Pooling { get { if (mPooling == null && GetComponent<ObjectPooling>()) mPooling = GetComponent<ObjectPooling>(); return mPooling; } }
	private Button Btn { get { if (mBtn == null && GetComponent<Button>()) mBtn = GetComponent<Button>(); return mBtn; } }

	#region Override functions
	protected override void OnAppear()
	{
		Init();
		Eventon<Atlas>.EventStatic += OnAtlas;
	}

	protected override void OnCyclic()
	{

	}

	protected override void OnDisappear()
	{
		Eventon<Atlas>.EventStatic -= OnAtlas;
	}
	#endregion

	#region Dynamic listener
	/// <summary>
	/// Every Atlas event returns the cell to the pool, whatever its value.
	/// </summary>
	private void OnAtlas(Atlas param)
	{
		Return();
	}
	#endregion

	#region Built-in functions
	private void Init()
	{
		// Called on every appear; the listener of an earlier appearance is dropped first.
		if (Btn == null) return;
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
			{
				// The click does nothing while the character manager or the shop dialog is
				// missing.
				if (CharacterMng.IsNull() || Dialog<UIShop>.Instance == null) return;
				Atlas shop = Dialog<UIShop>.Instance.GetShop();
				// The selection is sent before the unlock check, so locked items are also selected
				// with their price and name.
				Dialog<UIShop>.Instance.Select(index, price, itemName);
				EnableSelected(true);
				// Only unlocked items that are not already equipped get equipped. A locked item is
				// just selected.
				if (CharacterMng.IsUnlocked(shop, index) && !CharacterMng.IsEquipted(shop, index))
					CharacterMng.EquiptSkin(shop, index);
			});
	}

	private void Return()
	{
		if (Pooling != null)
			Pooling.Return();
	}
	#endregion

	#region Custom functions
	private void EnablePrice(bool isEnable)
	{
		if (icoPrice != null)
			icoPrice.gameObject.SetActive(isEnable);
	}
	private void EnableValue(Sprite spr)
	{
		if (icoValue == null)
			return;
		if (spr == null)
		{
			icoValue.gameObject.SetActive(false);
			return;
		}
		icoValue.gameObject.SetActive(true);
		icoValue.sprite = spr;
	}
	/// <summary>
	/// The Button's own image serves as the equipped marker.
	/// </summary>
	private void EnableEquipted(bool isEnable)
	{
		if (Btn != null)
			Btn.image.enabled = isEnable;
	}
	private void EnableSelected(bool isEnable)
	{
		if (icoSelect != null)
			icoSelect.gameObject.SetActive(isEnable);
	}
	/// <summary>
	/// Hides everything any category can show, so a pooled cell reused for another category starts
	/// blank. Shirt and pant are hidden through the parent of mid, because Display shows them
	/// through that parent.
	/// </summary>
	private void Refresh()
	{
		EnableSelected(false);
		EnableEquipted(false);
		EnablePrice(false);
		EnableValue(null);
		if (skin.mid != null)
			skin.mid.gameObject.SetActive(false);
		if (face.mid != null)
			face.mid.gameObject.SetActive(false);
		if (hair.mid != null)
			hair.mid.gameObject.SetActive(false);
		if (glove.mid != null)
			glove.mid.gameObject.SetActive(false);
		if (shoe.mid != null)
			shoe.mid.gameObject.SetActive(false);
		if (shirt.mid.transform.parent != null)
			shirt.mid.transform.parent.gameObject.SetActive(false);
		if (pant.mid.transform.parent != null)
			pant.mid.transform.parent.gameObject.SetActive(false);
	}

	public void Display(int index)
	{
		// Refresh runs before the guard, so an early return still leaves a blank cell.
		Refresh();
		this.index = index;
		UIShop dlg = Dialog<UIShop>.Instance;
		// On an early return the texts keep their earlier values.
		if (dlg == null || transform.parent == null || CharacterMng.IsNull() || EquiptmentMng.IsNull()) return;
		PlayerData playerData = CharacterMng.GetPlayerData();
		Atlas shop = dlg.GetShop();
		// Both messages start as null, and each case sets only what applies. Skin and face never
		// set a value text, and unlocked items that are not equipped get no price text.
		string txtPriceMsg = null, txtValueMsg = null;
		switch (shop)
		{
			// Skin and face always show the price without checking the unlock state. Their
			// equipped marker comes straight from the saved player data.
			case Atlas.skin:
				if (skin.mid != null)
				{
					skin.mid.gameObject.SetActive(true);
					// A skin is shown by tinting mid with the item's color, not by swapping the
					// sprite.
					skin.mid.color = EquiptmentMng.GetSkin(index).color;
				}
				itemName = null;
				price = EquiptmentMng.GetSkin(index).price;
				txtPriceMsg = GameConfig.GetCurrency(price);
				EnablePrice(true);
				if (playerData.skin.Equals(index))
					EnableEquipted(true);
				break;
			case Atlas.face:
				if (face.mid != null)
				{
					face.mid.gameObject.SetActive(true);
					face.mid.sprite = EquiptmentMng.GetFace(index).spr;
				}
				itemName = null;
				price = EquiptmentMng.GetFace(index).price;
				txtPriceMsg = GameConfig.GetCurrency(price);
				EnablePrice(true);
				if (playerData.face.Equals(index))
					EnableEquipted(true);
				break;
			case Atlas.hair:
				if (hair.mid != null)
				{
					hair.mid.gameObject.SetActive(true);
					hair.mid.sprite = EquiptmentMng.GetHair(index).spr;
				}
				itemName = EquiptmentMng.GetHair(index).name;
				price = EquiptmentMng.GetHair(index).price;
				// Three outcomes: a locked item shows its price; an unlocked, equipped item shows
				// "Equipted" and the marker; an unlocked item that is not equipped shows no price
				// text.
				if (!CharacterMng.IsUnlocked(Atlas.hair, index))
				{
					txtPriceMsg = GameConfig.GetCurrency(price);
					EnablePrice(true);
				}
				else if (CharacterMng.IsEquipted(Atlas.hair, index))
				{
					txtPriceMsg = "Equipted";
					EnableEquipted(true);
				}
				// The bonus is shown as a plus sign followed by the value, so a power of 5 reads
				// "+5".
				txtValueMsg = "+" + EquiptmentMng.GetHair(index).power;
				EnableValue(sprPower);
				break;
			case Atlas.shirt:
				// The parent is activated first because Refresh hid it.
				if (shirt.mid != null && shirt.mid.transform.parent != null)
				{
					shirt.mid.transform.parent.gameObject.SetActive(true);
					shirt.mid.gameObject.SetActive(true);
					shirt.mid.sprite = EquiptmentMng.GetShirt(index).sprBody;
				}
				if (shirt.left != null)
				{
					shirt.left.gameObject.SetActive(true);
					// Both side images get the same sprUpper sprite.
					shirt.left.sprite = EquiptmentMng.GetShirt(index).sprUpper;
				}
				if (shirt.right != null)
				{
					shirt.right.gameObject.SetActive(true);
					shirt.right.sprite = EquiptmentMng.GetShirt(index).sprUpper;
				}
				itemName = EquiptmentMng.GetShirt(index).name;
				price = EquiptmentMng.GetShirt(index).price;
				if (!CharacterMng.IsUnlocked(Atlas.shirt, index))
				{
					txtPriceMsg = GameConfig.GetCurrency(price);
					EnablePrice(true);
				}
				else if (CharacterMng.IsEquipted(Atlas.shirt, index))
				{
					txtPriceMsg = "Equipted";
					EnableEquipted(true);
				}
				// Shirts show their hp bonus with the hp icon; pants do the same below.
				txtValueMsg = "+" + EquiptmentMng.GetShirt(index).hp;
				EnableValue(sprHp);
				break;
			case Atlas.gloves:
				if (glove.mid != null)
				{
					glove.mid.gameObject.SetActive(true);
					glove.mid.sprite = EquiptmentMng.GetGlove(index).spr;
				}
				itemName = EquiptmentMng.GetGlove(index).name;
				price = EquiptmentMng.GetGlove(index).price;
				if (!CharacterMng.IsUnlocked(Atlas.gloves, index))
				{
					txtPriceMsg = GameConfig.GetCurrency(price);
					EnablePrice(true);
				}
				else if (CharacterMng.IsEquipted(Atlas.gloves, index))
				{
					txtPriceMsg = "Equipted";
					EnableEquipted(true);
				}
				txtValueMsg = "+" + EquiptmentMng.GetGlove(index).power;
				EnableValue(sprPower);
				break;
			case Atlas.pant:
				if (pant.mid != null && pant.mid.transform.parent != null)
				{
					pant.mid.transform.parent.gameObject.SetActive(true);
					pant.mid.gameObject.SetActive(true);
					pant.mid.sprite = EquiptmentMng.GetPant(index).sprBody;
				}
				if (pant.left != null)
				{
					pant.left.gameObject.SetActive(true);
					pant.left.sprite = EquiptmentMng.GetPant(index).sprUpper;
				}
				if (pant.right != null)
				{
					pant.right.gameObject.SetActive(true);
					pant.right.sprite = EquiptmentMng.GetPant(index).sprUpper;
				}
				itemName = EquiptmentMng.GetPant(index).name;
				price = EquiptmentMng.GetPant(index).price;
				if (!CharacterMng.IsUnlocked(Atlas.pant, index))
				{
					txtPriceMsg = GameConfig.GetCurrency(price);
					EnablePrice(true);
				}
				else if (CharacterMng.IsEquipted(Atlas.pant, index))
				{
					txtPriceMsg = "Equipted";
					EnableEquipted(true);
				}
				txtValueMsg = "+" + EquiptmentMng.GetPant(index).hp;
				EnableValue(sprHp);
				break;
			case Atlas.shoes:
				if (shoe.mid != null)
				{
					shoe.mid.gameObject.SetActive(true);
					shoe.mid.sprite = EquiptmentMng.GetShoe(index).spr;
				}
				itemName = EquiptmentMng.GetShoe(index).name;
				price = EquiptmentMng.GetShoe(index).price;
				if (!CharacterMng.IsUnlocked(Atlas.shoes, index))
				{
					txtPriceMsg = GameConfig.GetCurrency(price);
					EnablePrice(true);
				}
				else if (CharacterMng.IsEquipted(Atlas.shoes, index))
				{
					txtPriceMsg = "Equipted";
					EnableEquipted(true);
				}
				txtValueMsg = "+" + EquiptmentMng.GetShoe(index).power;
				EnableValue(sprPower);
				break;
		}
		// Texts are written after the switch, so a null message clears the text.
		if (txtPrice != null)
			txtPrice.text = txtPriceMsg;
		if (txtValue != null)
			txtValue.text = txtValueMsg;
	}
	#endregion

	/// <summary>
	/// Serializable, so each layout's images can be assigned as nested fields in the inspector.
	/// </summary>
	[Serializable]
	private struct AtlasLayout
	{
		public Image mid, left, right;
	}
}
