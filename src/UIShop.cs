/*
 * Runs the shop dialog. On enable it shows a one-time tutorial hint, spawns a posed preview player
 * under playerRoot and opens the skin tab. SetShop records the current atlas, highlights its tab
 * and spawns one pooled adapter per item. Select dresses the preview in an item, stores its index
 * and price, and shows the price panel unless the item is unlocked. Buy then pays coins, unlocks
 * the item and reports through UIUnlocked, and closing returns the preview player to its pool.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIShop : Dialog<UIShop> {
	private List<ShopAdapter> adapters = new List<ShopAdapter>();
	private List<ObjectPooling> poolings = new List<ObjectPooling>();

	private CharacterManager mCharacterMng;
	/// <summary>
	/// Each manager is cached after the first non-null singleton lookup and stays null while the
	/// singleton is missing, which makes the callers below bail out.
	/// </summary>
	private CharacterManager CharacterMng {
		get {
			if (mCharacterMng == null && Singleton<CharacterManager>.Instance != null) {
				mCharacterMng = Singleton<CharacterManager>.Instance;
			}
			return mCharacterMng;
		}
	}
	private EquiptmentManger mEquiptmentMng;
	private EquiptmentManger EquiptmentMng {
		get {
			if (mEquiptmentMng == null && Singleton<EquiptmentManger>.Instance != null) {
				mEquiptmentMng = Singleton<EquiptmentManger>.Instance;
			}
			return mEquiptmentMng;
		}
	}
	private CurrencyManager mCurrencyMng;
	private CurrencyManager CurrencyMng {
		get {
			if (mCurrencyMng == null && Singleton<CurrencyManager>.Instance != null) {
				mCurrencyMng = Singleton<CurrencyManager>.Instance;
			}
			return mCurrencyMng;
		}
	}

	/// <summary>
	/// player and equiptment belong to the preview character spawned by InitPlayer. Select dresses
	/// equiptment, and OnClose returns player.
	/// </summary>
	private ObjectPooling player;
	private Animator playerAnimator;
	private Equiptment equiptment;

	public static void Show() {
		Open();
	}

	public static void Hide() {
		Close();
	}

	[SerializeField]
	private Button btnClose;
	[SerializeField]
	private Button btnBuy;

	[SerializeField]
	private Text txtName;
	[SerializeField]
	private Text txtPrice;
	[SerializeField]
	private Text txtHp;
	[SerializeField]
	private Text txtPower;

	[SerializeField]
	private Transform playerRoot;
	[SerializeField]
	private Transform content;

	[SerializeField]
	private GameObject pricePanel;

	[SerializeField]
	private ShopTab[] tabs;
	private Atlas atlas;

	[SerializeField]
	private GameObject hpTutorial;
	[SerializeField]
	private GameObject powerTutorial;

	/// <summary>
	/// The OnClose and Buy listeners are removed before they are added, so a reopened dialog keeps
	/// one of each.
	/// </summary>
	private void OnEnable() {
		ShowTutorial();

		if(btnClose != null) {
			btnClose.onClick.RemoveListener(OnClose);
			btnClose.onClick.AddListener(OnClose);
		}

		if(btnBuy != null) {
			btnBuy.onClick.RemoveListener(Buy);
			btnBuy.onClick.AddListener(Buy);
		}

		if(txtName != null) {
			txtName.text = null;
		}

		InitPlayer();
		SetShop(Atlas.skin);
		EnablePrice(false);
	}

	/// <summary>
	/// Waits delay seconds before playing anim, and skips the call if body has gone null in the
	/// meantime.
	/// </summary>
	private IEnumerator OnSetAnim(Body body, string anim, float delay) {
		yield return new WaitForSeconds(delay);
		if(body != null) {
			body.SetAnim(anim);
		}
	}

	private void InitPlayer() {
		if(CharacterMng == null || playerRoot == null) {
			return;
		}
		
		string path = "Prefab/Object/Gameplay/player";
		
		GameObject go = ObjectManager.Call<GameObject>(CharacterMng.transform, CharacterMng.transform.position, path, true);
		go.transform.SetParent(playerRoot, true);
		go.transform.position = playerRoot.position;
		go.transform.rotation = Quaternion.identity;
		// Uniform scale of 40 under playerRoot. Physics is turned off below, so the preview stays
		// where it is placed.
		go.transform.localScale = Vector3.one * 40f;
		
		if(go.GetComponent<Equiptment>()) {
			var playerData = CharacterMng.GetPlayerData();
			
			equiptment = go.GetComponent<Equiptment>();
			equiptment.InitSkin(playerData.skin);
			equiptment.InitFace(playerData.face);

			equiptment.InitHair(playerData.hair.equipted);
			equiptment.InitShirt(playerData.shirt.equipted);
			equiptment.InitGlove(playerData.glove.equipted);
			equiptment.InitPant(playerData.pant.equipted);
			equiptment.InitShoe(playerData.shoe.equipted);
			
			if(txtHp != null) {
				txtHp.text = equiptment.GetHp().ToString();
			}
			
			if(txtPower != null) {
				txtPower.text = equiptment.GetPower().ToString();
			}
		}
		
		if(go.GetComponent<Body>()) {
			var body = go.GetComponent<Body>();
			
			// With physics off and the animator on, it plays the t-pose now and the idle animation
			// 0.1 seconds later through OnSetAnim.
			body.EnablePhysic(false);
			body.EnableAnimator(true);
			body.SetAnim("anim_tpose");
			StartCoroutine(OnSetAnim(body, "anim_idle", 0.1f));
		}
		
		if(go.GetComponent<ObjectPooling>()) {
			player = go.GetComponent<ObjectPooling>();
		}
	}
	
	private void InitAdapter() {
		// Previous adapters are returned to their pool before both lists are cleared, so the lists
		// only track the current tab's adapters.
		foreach(var pooling in poolings) {
			if(pooling != null) {
				pooling.Return();
			}
		}
		
		poolings.Clear();
		adapters.Clear();
		
		if(content == null || EquiptmentMng == null) {
			return;
		}
		
		// One adapter per item of the current atlas, each shown with its position i. A failed
		// spawn is skipped, so adapters can end up with fewer entries than number.
		var number = EquiptmentMng.GetNumber(atlas);
		var path = "Prefab/UI/Common/shop_adapter";
		
		for(int i = 0; i < number; i++) {
			var go =  ObjectManager.Call<GameObject>(EquiptmentMng.transform, content.position, path, true);
			if(go == null) {
				continue;
			}
			
			go.transform.SetParent(content, true);
			go.transform.localScale = Vector3.one;
			go.transform.position = content.position;
			
			if(go.GetComponent<ShopAdapter>()) {
				var normalAdapter = go.GetComponent<ShopAdapter>();
				normalAdapter.Display(i);
				adapters.Add(normalAdapter);
			}

			if(go.GetComponent<ObjectPooling>()) {
				var pooling = go.GetComponent<ObjectPooling>();
				poolings.Add(pooling);
			}
		}
	}

	/// <summary>
	/// Select sets these and Buy uses them, so Buy acts on the last selected item of the current
	/// atlas.
	/// </summary>
	private int index;
	private int price;
	private void Buy() {
		if(CurrencyMng == null || CharacterMng == null || EquiptmentMng == null) {
			return;
		}
		
		// With fewer coins than the price nothing happens. Otherwise the panel hides, the coins
		// are paid, and the unlock dialog opens before the item is unlocked.
		if(CurrencyMng.GetCurrency(Currency.coin) < this.price) {
			return;
		}
		
		EnablePrice(false);
		CurrencyMng.Pay(Currency.coin, this.price);

		UIUnlocked.Show();
		var unlocked = Dialog<UIUnlocked>.Instance;
		
		// Each branch unlocks index in the current atlas. Skin and face give a custom title; the
		// rest use UIUnlocked's default title with the item's name in a per-category color.
		switch(atlas) {
		case Atlas.skin:
			CharacterMng.UnlockAtlas(Atlas.skin, index);
			var skin = EquiptmentMng.GetSkin(index);
			unlocked.Display("Congration!", "New skin color", skin.color);
			break;
		case Atlas.face:
			CharacterMng.UnlockAtlas(Atlas.face, index);
			unlocked.Display("Congration!", "New face", Color.magenta);
			break;
		case Atlas.hair:
			CharacterMng.UnlockAtlas(Atlas.hair, index);
			
			var hair = EquiptmentMng.GetHair(index);
			unlocked.Display(null, hair.name, Color.green);
			break;
		case Atlas.shirt:
			CharacterMng.UnlockAtlas(Atlas.shirt, index);
			
			var shirt = EquiptmentMng.GetShirt(index);
			unlocked.Display(null, shirt.name, Color.yellow);
			break;
		case Atlas.gloves:
			CharacterMng.UnlockAtlas(Atlas.gloves, index);
			
			var glove = EquiptmentMng.GetGlove(index);
			unlocked.Display(null, glove.name, Color.red);
			break;
		case Atlas.pant:
			CharacterMng.UnlockAtlas(Atlas.pant, index);
			
			var pant = EquiptmentMng.GetPant(index);
			unlocked.Display(null, pant.name, Color.blue);
			break;
		case Atlas.shoes:
			CharacterMng.UnlockAtlas(Atlas.shoes, index);
			
			var shoe = EquiptmentMng.GetShoe(index);
			unlocked.Display(null, shoe.name, Color.cyan);
			break;
		}
		
		// Redraws every adapter with its own index after the purchase.
		for(int i = 0; i < adapters.Count; i++) {
			if(adapters[i] != null) {
				adapters[i].Display(i);
			}
		}
	}
	
	private void EnablePrice(bool isEnable) {
		if(pricePanel != null) {
			pricePanel.SetActive(isEnable);
		}
	}

	public void ShowTutorial() {
		var tutorial = Singleton<TutorialManager>.Instance;
		if(tutorial == null) {
			return;
		}

		// Example: the first call shows the hp hint and saves isHp. The next call shows the power
		// hint and saves isPower. Later calls leave both hints hidden.
		if(hpTutorial != null) {
			hpTutorial.SetActive(false);
		}

		if(powerTutorial != null) {
			powerTutorial.SetActive(false);
		}

		var tutorialData = tutorial.GetData();
		if(!tutorialData.isHp) {
			if(hpTutorial != null) {
				hpTutorial.SetActive(true);
			}
			
			tutorialData.isHp = true;
			tutorial.SetTutorial(tutorialData);
			return;
		}


		if(tutorialData.isPower) {
			return;
		}

		if(hpTutorial != null) {
			hpTutorial.SetActive(false);
		}

		if(powerTutorial != null) {
			powerTutorial.SetActive(true);
		}
		
		tutorialData.isPower = true;
		tutorial.SetTutorial(tutorialData);
	}

	public void CloseTutorial() {
		if(hpTutorial != null) {
			hpTutorial.SetActive(false);
		}

		if(powerTutorial != null) {
			powerTutorial.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns the preview player to its pool before hiding, since OnEnable spawns a new one on
	/// every open.
	/// </summary>
	public void OnClose() {
		if(player != null) {
			player.Return();
		}
		Hide();
	}

	public void SetShop(Atlas atlas) {
		this.atlas = atlas;

		// The active tab's button is disabled and tinted green, and every other tab is enabled and
		// clear. Entries without a button are skipped.
		for(int i = 0; i < tabs.Length; i++) {
			if(tabs[i].btn == null) {
				continue;
			}

			tabs[i].btn.interactable = !tabs[i].Atlas.Equals(atlas);
			tabs[i].btn.image.color = tabs[i].Atlas.Equals(atlas) ? Color.green : Color.clear;
		}
		
		EnablePrice(false);
		InitAdapter();
	}

	public void Select(int index, int price, string itemName = null) {
		// Index and price are stored before the null checks, so Buy sees them even when the
		// preview cannot update.
		this.index = index;
		this.price = price;
		
		if(EquiptmentMng == null || equiptment == null || CharacterMng == null) {
			return;
		}

		// The price panel is shown first and hidden again if the item is already unlocked in the
		// current atlas.
		EnablePrice(true);
		
		switch(atlas) {
		case Atlas.skin:
			equiptment.InitSkin(index);
			if(CharacterMng.IsUnlocked(Atlas.skin, index)) {
				EnablePrice(false);
			}
			break;
		case Atlas.face:
			equiptment.InitFace(index);
			if(CharacterMng.IsUnlocked(Atlas.face, index)) {
				EnablePrice(false);
			}
			break;
		case Atlas.hair:
			equiptment.InitHair(index);
			if(CharacterMng.IsUnlocked(Atlas.hair, index)) {
				EnablePrice(false);
			}
			break;
		case Atlas.shirt:
			equiptment.InitShirt(index);
			if(CharacterMng.IsUnlocked(Atlas.shirt, index)) {
				EnablePrice(false);
			}
			break;
		case Atlas.gloves:
			equiptment.InitGlove(index);
			if(CharacterMng.IsUnlocked(Atlas.gloves, index)) {
				EnablePrice(false);
			}
			break;
		case Atlas.pant:
			equiptment.InitPant(index);
			if(CharacterMng.IsUnlocked(Atlas.pant, index)) {
				EnablePrice(false);
			}
			break;
		case Atlas.shoes:
			equiptment.InitShoe(index);
			if(CharacterMng.IsUnlocked(Atlas.shoes, index)) {
				EnablePrice(false);
			}
			break;
		}

		if(txtName != null) {
			txtName.text = null;
			if(itemName != null) {
				txtName.text = itemName.ToUpper();
			}
		}

		if(txtPrice != null) {
			txtPrice.text = GameConfig.GetCurrency(price);
		}

		// Hp and power are read from the preview after dressing, so they show the stats with the
		// selected item on.
		if(txtHp != null) {
			txtHp.text = equiptment.GetHp().ToString();
		}

		if(txtPower != null) {
			txtPower.text = equiptment.GetPower().ToString();
		}

		for(int i=0; i<adapters.Count; i++) {
			if(adapters[i] != null) {
				adapters[i].Display(i);
			}
		}
	}
	
	public Atlas GetShop() {
		return atlas;
	}
}
