/*
 * Shows the pre-match screen for the current league match: it spawns a player and an enemy model,
 * dresses them from the saved player data and from the enemy looked up for the match, plays idle
 * animations and places each model on the show base of a randomly chosen side together with its
 * record and stat bars. Init runs on every enable; both its start button and CloseTutorial switch
 * the game to Play and hide the league screen before closing. The spawned models are kept as
 * pooled objects in player and enemy so OnClose can reset them to the T-pose and return them. The
 * tutorial panel appears only once, after which the tutorial data marks it as seen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPreShow : Dialog<UIPreShow> {

    // 객체 참조
    CharacterManager mCharacterMng;

    [SerializeField] Text txtMatch;
    [SerializeField] Button btnStart;
    [SerializeField] Button btnClose;
    /// <summary>
    /// Matched to the models by side in SetShowBase; every entry whose side equals the given side
    /// is filled.
    /// </summary>
    [SerializeField] ShowBase[] showBases;
    [SerializeField] GameObject tutorial;

    /// <summary>
    /// Set by Init from the spawned models and used by the start button and OnClose to hand them
    /// back.
    /// </summary>
    ObjectPooling player;
    ObjectPooling enemy;

    CharacterManager CharacterMng {
        get {
            // Caches the singleton on the first successful lookup; while no instance exists it
            // stays null and the lookup is retried on each access.
            if (mCharacterMng == null && Singleton<CharacterManager>.Instance != null) {
                mCharacterMng = Singleton<CharacterManager>.Instance;
            }
            return mCharacterMng;
        }
    }

    public static void Show() { Open(); }
    void ShowTutorial()
    {
        if (tutorial == null)
            return;

        // The panel is hidden first, so it stays off when the manager is missing or the UIPreShow
        // step is already marked; otherwise it is shown and the flag is written back through
        // SetTutorial.
        tutorial.SetActive(false);
        TutorialManager tutorialManager = Singleton<TutorialManager>.Instance;
        if (tutorialManager == null || tutorialManager.GetData().isUIPreShow)
            return;
        tutorial.SetActive(true);

        TutorialData data = tutorialManager.GetData();
        data.isUIPreShow = true;
        tutorialManager.SetTutorial(data);
    }
    /// <summary>
    /// Init wires the buttons on every enable, dropping the listeners of an earlier opening first.
    /// </summary>
    void OnEnable() { Init(); }
    /// <summary>
    /// Waits delay seconds before switching the animation, so the T-pose set just before it holds
    /// for that moment; the null check covers a body destroyed in the meantime.
    /// </summary>
    IEnumerator OnSetAnim(Body body, string anim, float delay) {
        yield return new WaitForSeconds(delay);
        if (body != null) {
            body.SetAnim(anim);
        }
    }
    void Init() {
        ShowTutorial();
        if (btnStart != null) {
            // Listeners are replaced rather than added, so a reopened dialog keeps a single start
            // handler.
            btnStart.onClick.RemoveAllListeners();
            btnStart.onClick.AddListener(() => {
                Eventon<GameState>.Trigger(GameState.Play);
                UILeage.Hide();
                if (player != null) {
                    player.Return();
                }
                if (enemy != null) {
                    enemy.Return();
                }
                if (tutorial != null) {
                    tutorial.SetActive(false);
                }
                OnClose();
            });
        }

        if (btnClose != null) {
            btnClose.onClick.RemoveListener(OnClose);
            btnClose.onClick.AddListener(OnClose);
        }

        // Without the character manager only the buttons and tutorial are set up, and no models
        // are spawned.
        if (CharacterMng == null)
            return;

        int match = CharacterMng.GetLeaguageData().match;

        if (txtMatch != null) {
            // match is zero-based: match 0 shows MATCH with 1 on the next line, unless
            // IsFinalMatch replaces the whole text.
            string msg = "MATCH " + "\n" + (match + 1);
            if (CharacterMng.IsFinalMatch()) {
                msg = "FINAL MATCH";
            }
            txtMatch.text = msg;
        }

        LeaguageData leagueData = CharacterMng.GetLeaguageData();
        PlayerData playerData = CharacterMng.GetPlayerData();
        // The enemy is the champion named in the league base at index match; the same entry later
        // supplies the enemy's card.
        EnemyData enemyData = CharacterMng.GetEnemy(leagueData.bases[match].champion);

        string playerKey = "Prefab/Object/Gameplay/player";
        string enemyKey = "Prefab/Object/Gameplay/enemy";

        // Both models are spawned under the character manager and then reset to its position, with
        // no rotation and unit scale, before SetShowBase moves them.
        GameObject playerModel = ObjectManager.Call<GameObject>(CharacterMng.transform,
            CharacterMng.transform.position,
            playerKey, true);
            playerModel.transform.position = CharacterMng.transform.position;
            playerModel.transform.rotation = Quaternion.identity;
            playerModel.transform.localScale = Vector3.one;

        GameObject enemyModel = ObjectManager.Call<GameObject>(CharacterMng.transform,
            CharacterMng.transform.position,
            enemyKey, true);
            enemyModel.transform.position = CharacterMng.transform.position;
            enemyModel.transform.rotation = Quaternion.identity;
            enemyModel.transform.localScale = Vector3.one;

        int playerHp = 0;
        int playerDamage = 0;
        int enemyHp = 0;
        int enemyDamage = 0;
        bool isIdle2 = false;

        if (playerModel != null) {
            // Every equipment slot is applied before hp and power are read, so the bars reflect
            // the equipped items; without an Equiptment both values stay 0.
            if (playerModel.GetComponent<Equiptment>()) {
                Equiptment equiptment = playerModel.GetComponent<Equiptment>();
                equiptment.InitSkin(playerData.skin);
                equiptment.InitFace(playerData.face);
                equiptment.InitHair(playerData.hair.equipted);
                equiptment.InitShirt(playerData.shirt.equipted);
                equiptment.InitGlove(playerData.glove.equipted);
                equiptment.InitPant(playerData.pant.equipted);
                equiptment.InitShoe(playerData.shoe.equipted);
                playerHp = equiptment.GetHp();
                playerDamage = equiptment.GetPower();
            }
            if (playerModel.GetComponent<Body>()) {
                Body body = playerModel.GetComponent<Body>();
                body.EnablePhysic(false);
                body.EnableAnimator(true);
                body.SetAnim("anim_tpose");
                // About half the time the player idles with anim_idle_2, and isIdle2 gives the
                // enemy the other idle so the two differ.
                if (Random.Range(0f, 3f) > 1.5f) {
                    StartCoroutine(OnSetAnim(body, "anim_idle_2", 0.1f));
                    isIdle2 = true;
                }
                else {
                    StartCoroutine(OnSetAnim(body, "anim_idle", 0.1f));
                }
            }
            if (playerModel.GetComponent<ObjectPooling>()) {
                this.player = playerModel.GetComponent<ObjectPooling>();
            }
        }

        if (enemyModel != null) {
            if (enemyModel.GetComponent<Equiptment>()) {
                Equiptment equiptment = enemyModel.GetComponent<Equiptment>();
                equiptment.InitSkin(enemyData.skin);
                equiptment.InitFace(enemyData.face);
                equiptment.InitHair(enemyData.hair);
                equiptment.InitShirt(enemyData.shirt);
                equiptment.InitGlove(enemyData.glove);
                equiptment.InitPant(enemyData.pant);
                equiptment.InitShoe(enemyData.shoe);
                enemyHp = equiptment.GetHp();
                enemyDamage = equiptment.GetPower();
            }
            if (enemyModel.GetComponent<Body>()) {
                Body body = enemyModel.GetComponent<Body>();
                body.EnablePhysic(false);
                body.EnableAnimator(true);
                body.SetAnim("anim_tpose");
                if (!isIdle2) {
                    StartCoroutine(OnSetAnim(body, "anim_idle_2", 0.1f));
                }
                else {
                    StartCoroutine(OnSetAnim(body, "anim_idle", 0.1f));
                }
            }
            if (enemyModel.GetComponent<ObjectPooling>()) {
                this.enemy = enemyModel.GetComponent<ObjectPooling>();
            }
        }

        RoundSide playerSide = RoundSide.none;
        RoundSide enemySide = RoundSide.none;
        // Sides are drawn at random, with the player on the left about half the time; each side is
        // registered with the character manager and then picks the show base.
        if (Random.Range(0f, 3f) < 1.5f) {
            CharacterMng.SetPlayer(new MatchBase() { name = playerData.name, side = RoundSide.left });
            CharacterMng.SetEnemy(new MatchBase() { name = enemyData.name, side = RoundSide.right });
            playerSide = RoundSide.left;
            enemySide = RoundSide.right;
        }
        else {
            CharacterMng.SetPlayer(new MatchBase() { name = playerData.name, side = RoundSide.right });
            CharacterMng.SetEnemy(new MatchBase() { name = enemyData.name, side = RoundSide.left });
            playerSide = RoundSide.right;
            enemySide = RoundSide.left;
        }

        SetShowBase(playerSide, playerModel.transform, leagueData.player, playerHp, playerDamage);
        SetShowBase(enemySide, enemyModel.transform, leagueData.bases[match], enemyHp, enemyDamage);
    }
    /// <summary>
    /// Fills each show base whose side matches: the model is parented under its root, moved onto
    /// the root and scaled by 50, and the texts show the league record with a one-based rank, so
    /// rank 0 reads RANK: 1. The bars are hp and damage divided by GameConfig.maxValue.
    /// </summary>
    void SetShowBase(
        RoundSide side,
        Transform model,
        LeagueBase leagueBase,
        int hp, int damage) {
        for (int i = 0; i < showBases.Length; i++) {
            if (showBases[i].side.Equals(side)) {
                if (showBases[i].root != null) {
                    model.SetParent(showBases[i].root, true);
                    model.position = model.parent.position;
                    model.localScale = Vector3.one * 50;
                }

                if (showBases[i].txtName != null) {
                    showBases[i].txtName.text = leagueBase.champion.ToUpper();
                }

                if (showBases[i].txtRank != null) {
                    showBases[i].txtRank.text = "RANK: " + (leagueBase.rank + 1);
                }

                if (showBases[i].txtWin != null) {
                    showBases[i].txtWin.text = "W: " + leagueBase.win;
                }

                if (showBases[i].txtLose != null) {
                    showBases[i].txtLose.text = "L:" + leagueBase.lose;
                }

                if (showBases[i].imgHp != null) {
                    showBases[i].imgHp.fillAmount = hp / GameConfig.maxValue;
                }

                if (showBases[i].imgDamage != null) {
                    showBases[i].imgDamage.fillAmount = damage / GameConfig.maxValue;
                }
            }
        }
    }
    /// <summary>
    /// Takes the same path as the start button and is used from the tutorial panel; the models are
    /// handed back by OnClose.
    /// </summary>
    public void CloseTutorial()
    {
        Eventon<GameState>.Trigger(GameState.Play);
        UILeage.Hide();
        if (tutorial != null)
        {
            tutorial.SetActive(false);
        }
        OnClose();
    }
    /// <summary>
    /// Each model is set back to the T-pose before it is returned, and only then does the dialog
    /// close.
    /// </summary>
    public void OnClose() {
        if (player != null) {
            if (player.GetComponent<Body>()) {
                player.GetComponent<Body>().SetAnim("anim_tpose");
            }
            player.Return();
        }
        if (enemy != null) {
            if (enemy.GetComponent<Body>()) {
                enemy.GetComponent<Body>().SetAnim("anim_tpose");
            }

            enemy.Return();
        }
        Close();
    }
}
