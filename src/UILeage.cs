/*
 * Runs the league screen. On each opening it switches the music, shows a one-time tutorial, wires
 * the navigation buttons, shows the league reward and fills a grid with the standings. InitAdapter
 * tops up the grid with pooled row prefabs, and InitData sorts the ranks and writes them into
 * those rows. The grid's first child is skipped, so the child at index i shows ranks[i - 1] as
 * position i. When the grid is filled, CharacterMng.OnFinishCheck is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UILeage : Dialog<UILeage> {
    private CharacterManager mCharacterMng;
    private CharacterManager CharacterMng {
        get {
            if (mCharacterMng == null && Singleton<CharacterManager> .Instance != null) {
                mCharacterMng = Singleton<CharacterManager> .Instance;
            }
            return mCharacterMng;
        }
    }

    [SerializeField]
    private Button btnSetting;
    [SerializeField]
    private Button btnClose;
    [SerializeField]
    private Button btnPlay;
    [SerializeField]
    private Button btnShop;
    [SerializeField]
    private Button btnGym;
    [SerializeField]
    private Text txtReward;
    [SerializeField]
    private Transform grid;
    [SerializeField]
    private GameObject tutorial;

    public static void Show() { Open();}
    public static void Hide() { Close();}

    private void PlaySound() {
        SoundManager soundMng = Singleton<SoundManager> .Instance;
        if (soundMng == null) {
            return;
        }
        // Stops whatever music is playing before starting the hip-hop track.
        soundMng.Stop(AUDIO_KIND.MUSIC);
        soundMng.Play(AUDIO_KIND.MUSIC, soundMng.bgHipHopMusic, true);
    }

    private void ShowTutorial() {
        if (tutorial == null) {
            return;
        }

        // Hidden first, so the hint stays off whenever the manager is missing or the flag is
        // already set.
        tutorial.SetActive(false);

        TutorialManager tutorialMng = Singleton<TutorialManager> .Instance;
        if (tutorialMng == null || tutorialMng.GetData() .isUILeage) {
            return;
        }

        tutorial.SetActive(true);
        TutorialData data = tutorialMng.GetData();
        // The flag is saved as soon as the hint is shown, so it appears on the first opening only.
        data.isUILeage = true;
        tutorialMng.SetTutorial(data);
    }

    private void OnEnable() {
        PlaySound();
        ShowTutorial();

        // Each button drops the listeners of an earlier opening, so one tap runs one handler.
        if (btnSetting != null) {
            btnSetting.onClick.RemoveAllListeners();
            btnSetting.onClick.AddListener(() => UISetting.Show());
        }
        if (btnClose != null) {
            // Hide is a static method, so removing it before adding it keeps one copy without
            // dropping any other listeners.
            btnClose.onClick.RemoveListener(Hide);
            btnClose.onClick.AddListener(Hide);
        }
        if (btnPlay != null) {
            btnPlay.onClick.RemoveAllListeners();
            btnPlay.onClick.AddListener(() => {
                // Opens the pre-show dialog and also hides the tutorial hint, which points at this
                // button.
                UIPreShow.Show();
                if (tutorial != null) {
                    tutorial.SetActive(false);
                }
            });
        }
        if (btnShop != null) {
            btnShop.onClick.RemoveAllListeners();
            btnShop.onClick.AddListener(() => UIShop.Show());
        }
        if (btnGym != null) {
            btnGym.onClick.RemoveAllListeners();
            btnGym.onClick.AddListener(() => UIGym.Show());
        }

        if (txtReward != null) {
            txtReward.text = GameConfig.GetCurrency(GameConfig.leagueReward);
        }

        InitAdapter();
        if (CharacterMng != null) {
            CharacterMng.OnFinishCheck();
        }
    }

    private void InitAdapter() {
        if (CharacterMng == null || grid == null) {
            return;
        }

        // The grid needs one row more than there are champions. Example: 7 champions need 8 rows;
        // if 3 exist, 5 are added.
        int count = CharacterMng.GetChampions().Length + 1;

        // Rows left from an earlier opening are kept; only the missing ones are added.
        string path = "Prefab/UI/Common/league_adapter";
        for (int i = grid.GetComponentsInChildren<LeagueAdapter>().Length; i < count; i++) {
            GameObject clone = ObjectManager
                .Call<GameObject> (CharacterMng.transform, grid.position, path, true);
            // A failed spawn is skipped; since the loop starts from the current row count, the
            // next opening tries again.
            if (clone == null) {
                continue;
            }
            clone.transform.SetParent(grid, true);
            clone.transform.localScale = Vector3.one;
        }
        InitData();
    }

    public void InitData() {
        if (grid == null || CharacterMng == null) {
            return;
        }

        // Sorted before the list is read, so row order follows the ranking.
        CharacterMng.RankSort();
        List<LeagueBase> ranks = CharacterMng.GetRanks();
        LeaguageData leaguageData = CharacterMng.GetLeaguageData();

        for (int i = 0; i < grid.childCount; i++) {
            // The first child and any child without a LeagueAdapter are skipped; the loop still
            // needs at least childCount - 1 entries in ranks.
            if (i == 0 || grid.GetChild(i).GetComponent<LeagueAdapter>() == false) {
                continue;
            }
            LeagueAdapter adapter = grid.GetChild(i).GetComponent<LeagueAdapter>();
            // The row whose champion is named "PLAYER" is flagged so the adapter can mark it as
            // the player's own. Example: child 3 shows ranks[2] as position 3.
            bool isMe = ranks[i - 1] .champion.Equals("PLAYER");
            adapter.Display(ranks[i - 1] .champion, i, leaguageData.match, 
                ranks[i - 1] .win, ranks[i - 1] .lose, ranks[i - 1] .point, isMe);
        }
    }
}
