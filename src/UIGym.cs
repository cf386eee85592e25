/*
 * Runs a gym dialog in which the player spends coins to raise their crit or stun rate while a
 * scaled player model is shown training. OnEnable resets the layout, wires the buttons, sets the
 * state to None and spawns the model through InitPlayer. From then on the state field decides what
 * Back, Upgrade, Display and HideFade do. Picking a stat swaps the two choice buttons for the
 * upgrade button and its price, and starts a fade that hides the model until the fade clip has
 * played. OnClose calls Return on the model's ObjectPooling component before hiding the dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIGym : Dialog<UIGym> {
    private CharacterManager mCharacterMng;
    /// <summary>
    /// Caches the singleton the first time it exists; while no instance exists this returns null
    /// and looks again on each access, so every caller checks for null.
    /// </summary>
    private CharacterManager CharacterMng {
        get {
            if (mCharacterMng == null && Singleton<CharacterManager> .Instance != null) {
                mCharacterMng = Singleton<CharacterManager> .Instance;
            }
            return mCharacterMng;
        }
    }

    private CurrencyManager mCurrencyMng;
    private CurrencyManager CurrencyMng {
        get {
            if (mCurrencyMng == null && Singleton<CurrencyManager> .Instance != null) {
                mCurrencyMng = Singleton<CurrencyManager> .Instance;
            }
            return mCurrencyMng;
        }
    }

    [SerializeField]
    private Button btnBack;
    [SerializeField]
    private Button btnCritUpgrade;
    [SerializeField]
    private Button btnStunUpgrade;
    [SerializeField]
    private Button btnUpgrade;
    [SerializeField]
    private Image imgCrit;
    [SerializeField]
    private Image imgStun;
    [SerializeField]
    private Text txtCrit;
    [SerializeField]
    private Text txtStun;
    [SerializeField]
    private Text txtPrice;
    [SerializeField]
    private Text txtCritBonus;
    [SerializeField]
    private Text txtStunBonus;
    [SerializeField]
    private Animator fader;
    [SerializeField]
    private Transform playerRoot;
    /// <summary>
    /// The ObjectPooling component of the spawned model; it is hidden during fades and returned on
    /// close, and it stays null if InitPlayer finds no such component.
    /// </summary>
    private ObjectPooling player;
    /// <summary>
    /// Taken from Body.GetAnimator in InitPlayer; the idle and training clips are played on it by
    /// name.
    /// </summary>
    private Animator playerAnimator;

    public static void Show() { Open();}
    public static void Hide() { Close();}

    /// <summary>
    /// None shows the two stat choices; Crit or Stun means a stat was picked and selects which
    /// price and training clip apply.
    /// </summary>
    enum GymState { None, Crit, Stun };
    private GymState state;

    [SerializeField]
    private GameObject critTutorial;
    [SerializeField]
    private GameObject stunTutorial;

    private void PlaySound() {
        SoundManager soundMng = Singleton<SoundManager> .Instance;
        if (soundMng != null) {
            // Called once for each purchase that goes through, before the coins are paid.
            soundMng.Play(AUDIO_KIND.SOUND, soundMng.sfxComplete);
        }
    }

    /// <summary>
    /// Each button drops the listener of an earlier opening before its own is added, so one tap
    /// runs one handler.
    /// </summary>
    private void OnEnable() {
        // The tutorial and fader are settled before the layout, so a reopened dialog starts with
        // no fade running.
        ShowTutorial();
        if (fader != null) {
            fader.gameObject.SetActive(false);
        }
        // Brings back the choice layout in case the dialog was closed while a stat was selected.
        ShowUI();

        if (btnBack != null) {
            btnBack.onClick.RemoveAllListeners();
            btnBack.onClick.AddListener(() => {
                // Back closes the dialog only from the choice screen; with a stat selected it
                // returns to the choices instead.
                switch (state) {
                    case GymState.None:
                    OnClose();
                    break;

                    case GymState.Crit:
                    case GymState.Stun:
                    ShowUI();
                    // State is set to None before ShowFade, so the HideFade started here reads
                    // None when its wait ends.
                    state = GymState.None;
                    if (playerAnimator != null) {
                        playerAnimator.Play("anim_gym_idle");
                    }
                    ShowFade();
                    break;
                }
            });
        }

        if (btnCritUpgrade != null) {
            btnCritUpgrade.onClick.RemoveAllListeners();
            btnCritUpgrade.onClick.AddListener(() => {
                state = GymState.Crit;
                // Hides both choice buttons so the same stat cannot be picked again until Back
                // restores them.
                btnCritUpgrade.gameObject.SetActive(false);
                if (btnStunUpgrade != null) {
                    btnStunUpgrade.gameObject.SetActive(false);
                }
                if (btnUpgrade != null) {
                    btnUpgrade.gameObject.SetActive(true);
                }
                if (txtCritBonus != null) {
                    txtCritBonus.gameObject.SetActive(true);
                }
                if (txtPrice != null) {
                    txtPrice.gameObject.SetActive(true);

                    // Stays 0 when the character manager is missing, so the label then shows a
                    // zero price.
                    double price = 0;
                    if (CharacterMng != null) {
                        price = CharacterMng.GetPlayerData() .critPrice;
                    }
                    txtPrice.text = GameConfig.GetCurrency(price);
                    ShowFade();
                }
            });
        }

        if (btnStunUpgrade != null) {
            btnStunUpgrade.onClick.RemoveAllListeners();
            btnStunUpgrade.onClick.AddListener(() => {
                state = GymState.Stun;
                btnStunUpgrade.gameObject.SetActive(false);
                if (btnCritUpgrade != null) {
                    btnCritUpgrade.gameObject.SetActive(false);
                }
                if (btnUpgrade != null) {
                    btnUpgrade.gameObject.SetActive(true);
                }
                if (txtStunBonus != null) {
                    txtStunBonus.gameObject.SetActive(true);
                }
                if (txtPrice != null) {
                    txtPrice.gameObject.SetActive(true);

                    double price = 0;
                    if (CharacterMng != null) {
                        price = CharacterMng.GetPlayerData() .stunPrice;
                    }
                    txtPrice.text = GameConfig.GetCurrency(price);

                    ShowFade();
                }
            });
        }

        if (btnUpgrade != null) {
            // A lock left by a purchase whose re-enable stopped with the dialog ends here.
            btnUpgrade.interactable = true;
            btnUpgrade.onClick.RemoveAllListeners();
            // Buys one level of the selected stat when the coin balance covers its price; with too
            // few coins nothing is paid or upgraded.
            btnUpgrade.onClick.AddListener(() => {
                if (CharacterMng == null || CurrencyMng == null) {
                    return;
                }

                PlayerData data = CharacterMng.GetPlayerData();
                double price = 0;
                string anim = null;

                switch (state) {
                    case GymState.Crit:
                    price = data.critPrice;
                    // The check is inclusive: with 500 coins and a price of 500 the upgrade goes
                    // through, with 499 it does not.
                    if (CurrencyMng.GetCurrency(Currency.coin) >= price) {
                        PlaySound();
                        CurrencyMng.Pay(Currency.coin, price);
                        CharacterMng.UpgradeCrit();
                        anim = "anim_crit_trainning";
                        // The button stays locked for one second through OnEnableUpgrade, so rapid
                        // taps cannot buy twice in that window.
                        btnUpgrade.interactable = false;
                        StartCoroutine(OnEnableUpgrade(1f));
                    }
                    break;

                    case GymState.Stun:
                    price = data.stunPrice;
                    if (CurrencyMng.GetCurrency(Currency.coin) >= price) {
                        PlaySound();
                        CurrencyMng.Pay(Currency.coin, price);
                        CharacterMng.UpgradeStun();
                        anim = "anim_stun_trainning";
                        btnUpgrade.interactable = false;
                        StartCoroutine(OnEnableUpgrade(1f));
                    }
                    break;
                }
                if (playerAnimator != null) {
                    playerAnimator.Play(anim);
                }
                // Runs after the upgrade so the bars, rates and price show the manager's new
                // values.
                Display();
            });
        }

        state = GymState.None;
        InitPlayer();
    }

    /// <summary>
    /// Sets a clip on the body after a delay; Unity's null check also skips a body destroyed during
    /// the wait.
    /// </summary>
    private IEnumerator OnSetAnim(Body body, string anim, float delay) {
        yield return new WaitForSeconds(delay);
        if (body != null) {
            body .SetAnim(anim);
        }
    }

    /// <summary>
    /// Unity stops coroutines when their object is deactivated, so this check and the unlock in
    /// OnEnable cover a dialog closed mid-wait.
    /// </summary>
    private IEnumerator OnEnableUpgrade(float time) {
        yield return new WaitForSeconds(time);
        if (gameObject.activeInHierarchy) {
            if (btnUpgrade != null) {
                btnUpgrade.interactable = true;
            }
        }
    }

    /// <summary>
    /// Runs when the fade ends: shows the model again with physics off and the animator on, hides
    /// the fader and plays the training clip for the current state.
    /// </summary>
    private IEnumerator HideFade(float time) {
        yield return new WaitForSeconds(time);
        if (gameObject.activeInHierarchy) {
            if (fader != null) {
                if (player != null) {
                    player.gameObject.SetActive(true);
                    if (player.gameObject.GetComponent<Body>()) {
                        Body body = player.gameObject.GetComponent<Body>();
                        body.EnablePhysic(false);
                        body.EnableAnimator(true);
                    }
                }
                fader.gameObject.SetActive(false);

                string anim = null;
                // State is read when the wait ends, not when the fade started, so a Back press
                // during the fade changes which clip plays.
                switch (state) {
                    case GymState.Crit: anim = "anim_crit_trainning"; break;
                    case GymState.Stun: anim = "anim_stun_trainning"; break;
                }
                if (playerAnimator != null) {
                    playerAnimator.Play(anim);
                }
            }
        }
    }

    /// <summary>
    /// Shows the fader and hides the model, then schedules HideFade after the length of the fader's
    /// clip named anim_fade.
    /// </summary>
    private void ShowFade() {
        if (fader != null) {
            fader.gameObject.SetActive(true);
            if (player != null) {
                player.gameObject.SetActive(false);
            }

            float time = 0f;
            AnimationClip[] clips = fader.runtimeAnimatorController.animationClips;
            // If several clips share that name, the last one wins; if none matches, time stays 0
            // and HideFade runs on the next frame. Example: a 0.5-second clip hides the model for
            // 0.5 seconds.
            foreach (AnimationClip clip in clips) {
                if (clip.name.Equals("anim_fade")) {
                    time = clip.length;
                }
            }
            StartCoroutine(HideFade(time));
        }
    }

    /// <summary>
    /// The choice layout: price, bonus labels and upgrade button hidden, both stat buttons shown.
    /// </summary>
    private void ShowUI() {
        if (btnUpgrade != null) {
            btnUpgrade.gameObject.SetActive(false);
        }
        if (txtPrice != null) {
            txtPrice.gameObject.SetActive(false);
        }
        if (txtCritBonus != null) {
            txtCritBonus.gameObject.SetActive(false);
        }
        if (txtStunBonus != null) {
            txtStunBonus.gameObject.SetActive(false);
        }
        if (btnCritUpgrade != null) {
            btnCritUpgrade.gameObject.SetActive(true);
        }
        if (btnStunUpgrade != null) {
            btnStunUpgrade.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns the player prefab through ObjectManager, places it under playerRoot, dresses it from
    /// the saved player data and starts its idle animation. It needs both the character manager and
    /// playerRoot.
    /// </summary>
    private void InitPlayer() {
        if (CharacterMng == null || playerRoot == null) {
            return;
        }

        PlayerData data = CharacterMng.GetPlayerData();

        string path = "Prefab/Object/Gameplay/player";
        GameObject prefab = ObjectManager
            .Call<GameObject> (CharacterMng.transform, CharacterMng.transform.position, path, true);

        // Passing true keeps the world transform during reparenting; the next lines then set the
        // position and rotation and scale it by 40 on each axis.
        prefab.transform.SetParent(playerRoot, true);
        prefab.transform.position = playerRoot.position;
        prefab.transform.rotation = Quaternion.identity;
        prefab.transform.localScale = Vector3.one * 40f;

        if (prefab.GetComponent<Equiptment>()) {
            Equiptment equiptment = prefab.GetComponent<Equiptment>();
            // Skin and face come straight from the data; the clothing slots use each item's
            // equipted entry.
            equiptment.InitSkin(data.skin);
            equiptment.InitFace(data.face);
            equiptment.InitHair(data.hair.equipted);
            equiptment.InitShirt(data.shirt.equipted);
            equiptment.InitGlove(data.glove.equipted);
            equiptment.InitPant(data.pant.equipted);
            equiptment.InitShoe(data.shoe.equipted);
        }

        if (prefab.GetComponent<Body>()) {
            Body body = prefab.GetComponent<Body>();
            body.EnablePhysic(false);
            body.EnableAnimator(true);
            // Starts in T-pose, then OnSetAnim switches to idle 0.1 seconds later.
            body.SetAnim("anim_tpose");
            StartCoroutine(OnSetAnim(body, "anim_idle", 0.1f));
            playerAnimator = body.GetAnimator();
        }

        if (prefab.GetComponent<ObjectPooling>()) {
            player = prefab.GetComponent<ObjectPooling>();
        }
        // Fills the bars and labels once the model is ready.
        Display();
    }

    /// <summary>
    /// Refreshes the stat bars, their labels, the bonus labels and the price from the current
    /// player data.
    /// </summary>
    private void Display() {
        if (CharacterMng == null || playerRoot == null) {
            return;
        }

        PlayerData data = CharacterMng.GetPlayerData();

        if (imgCrit != null) {
            // Rates are read as percentages: a critRate of 25 gives a quarter-filled bar and the
            // label "25%".
            imgCrit.fillAmount = data.critRate / 100f;
        }
        if (imgStun != null) {
            imgStun.fillAmount = data.stunRate / 100f;
        }
        if (txtCrit != null) {
            txtCrit.text = data.critRate + "%";
        }
        if (txtCritBonus != null) {
            txtCritBonus.text = "+ " + GameConfig.upgradePercent + "%";
        }
        if (txtStun != null) {
            txtStun.text = data.stunRate + "%";
        }
        if (txtStunBonus != null) {
            txtStunBonus.text = "+ " + GameConfig.upgradePercent + "%";
        }

        if (txtPrice != null) {
            double price = 0;
            // In the None state no case matches, so the price label shows 0.
            switch (state) {
                case GymState.Crit: price = data.critPrice; break;
                case GymState.Stun: price = data.stunPrice; break;
            }
            txtPrice.text = GameConfig.GetCurrency(price);
        }
    }

    /// <summary>
    /// Shows the crit hint on the first opening that finds a tutorial manager, the stun hint on the
    /// next one, and no hint after that.
    /// </summary>
    public void ShowTutorial() {
        TutorialManager tutorialMng = Singleton<TutorialManager> .Instance;
        if (tutorialMng == null) {
            return;
        }

        if (critTutorial != null) {
            critTutorial.SetActive(false);
        }
        if (stunTutorial != null) {
            stunTutorial.SetActive(false);
        }

        TutorialData tutorialData = tutorialMng.GetData();
        if (!tutorialData.isCrit) {
            if (critTutorial != null) {
                critTutorial.SetActive(true);
            }

            // Each flag is saved as soon as its hint is shown, so the hint appears only once even
            // if the dialog closes before it is dismissed.
            tutorialData.isCrit = true;
            tutorialMng.SetTutorial(tutorialData);
            return;
        }

        if (tutorialData.isStun) {
            return;
        }

        if (critTutorial != null) {
            critTutorial.SetActive(false);
        }
        if (stunTutorial != null) {
            stunTutorial.SetActive(true);
        }

        tutorialData.isStun = true;
        tutorialMng.SetTutorial(tutorialData);
    }

    /// <summary>
    /// Hides both tutorial hints without changing the saved flags.
    /// </summary>
    public void CloseTutorial() {        
        if (critTutorial != null) {
            critTutorial.SetActive(false);
        }
        if (stunTutorial != null) {
            stunTutorial.SetActive(false);
        }
    }

    public void OnClose() {
        if (player != null) {
            // The model is returned before hiding, and the next opening spawns a new one through
            // InitPlayer.
            player.Return();
        }
        Hide();
    }
}
