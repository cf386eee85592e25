/*
 * In-match HUD. Each enabling restarts the stadium music, hides the tutorial, wires the pause
 * button, resets the timer to the match duration and starts a one-second countdown chain. When the
 * timer hits zero it compares player and enemy HP, opens UIFinish and reports the result; a Clear
 * game state instead stops the countdown and hides the HUD. It also binds health labels to the two
 * characters and runs the one-time drag tutorial, which freezes time until CloseTutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIGameplay : Dialog<UIGameplay>
{
    private Player mPlayer;
    private GameManager mGameMng;

    /// <summary>
    /// Handle of the running countdown step, so it can be stopped on Clear or replaced.
    /// </summary>
    private Coroutine timeCoroutine;
    private float time;

    [SerializeField] private Button btnPausing;
    [SerializeField] private Text txtTimer;
    [SerializeField] private LblCharacter[] lblCharacters;
    [SerializeField] private GameObject tutorial;

    // ****************************************
    //	Get
    // ****************************************
    private Player Player
    {
        get
        {
            // The Player component is looked up once and cached; if the manager or its player is
            // missing, the cached value, possibly null, is returned.
            if (GameMng != null
                && GameMng.GetPlayer() != null
                && GameMng.GetPlayer().GetComponent<Player>())
            {
                if(mPlayer == null)
                {
                    mPlayer = GameMng.GetPlayer().GetComponent<Player>();
                }
            }

            return mPlayer;
        }
    }
    
    private GameManager GameMng
    {
        get
        {
            if (mGameMng == null && Singleton<GameManager>.Instance != null)
            {
                mGameMng = Singleton<GameManager>.Instance;
            }

            return mGameMng;
        }
    }

    // ****************************************
    //	Override
    // ****************************************
    public static void Show()
    {
        Open();
    }

    public static void Hide()
    {
        Close();
    }

    void OnEnable()
    {
        Init();
        // Subscribed only while enabled; OnDisable removes the handler.
        Eventon<GameState>.EventStatic += OnGameState;
    }

    void OnDisable()
    {
        Eventon<GameState>.EventStatic -= OnGameState;
    }

    private void OnGameState(GameState param)
    {
        if(param.Equals(GameState.Clear))
        {
            if(timeCoroutine != null)
            {
                StopCoroutine(timeCoroutine);
            }

            Hide();
        }
    }

    private void PlaySound()
    {
        SoundManager soundMng = Singleton<SoundManager>.Instance;
        if(soundMng == null)
        {
            return;
        }

        soundMng.Stop(AUDIO_KIND.MUSIC);
        soundMng.Play(AUDIO_KIND.MUSIC, soundMng.bgStadiumAmosphere, true);
    }

    // ****************************************
    //	Para
    // ****************************************
    private void Init()
    {
        PlaySound();

        if(tutorial != null)
        {
            tutorial.SetActive(false);
        }

        if(btnPausing != null)
        {
            // The listener of an earlier opening is dropped, so a reopened HUD pauses once a tap.
            btnPausing.onClick.RemoveAllListeners();
            btnPausing.onClick.AddListener(() => {

                // IGNORE
                StickDrager dragMng = Singleton<StickDrager>.Instance;
                if(dragMng != null)
                {
                    dragMng.OnIgnore();
                }

                // Check State
                GameManager gameMng = Singleton<GameManager>.Instance;
                // Pausing is ignored outside the Play state, though the drag is still cancelled
                // first.
                if(gameMng == null || !gameMng.GetState().Equals(GameState.Play))
                {
                    return;
                }
                UIPause.Show();
            });
        }

        time = GameConfig.matchDuration;

        DisplayTime();

        timeCoroutine = StartCoroutine(OnTimeDown(1f));
    }

    private void DisplayTime()
    {
        if (txtTimer != null)
        {
            txtTimer.text = time.ToString();
        }
    }

    private IEnumerator OnTimeDown(float time)
    {
        // The parameter shadows the field, hence this.time below; WaitForSeconds uses scaled time,
        // so a zero time scale, as set by the disconnect dialog or the tutorial, halts the
        // countdown.
        yield return new WaitForSeconds(time);
        // No tick happens once a finish dialog exists, so the result is reported once.
        if (this.time > 0 && Dialog<UIFinish>.Instance == null)
        {
            this.time -= 1;

            if(this.time <= 0)
            {
                this.time = 0;

                if (timeCoroutine != null)
                {
                    StopCoroutine(timeCoroutine);
                }

                bool isVictory = true;

                float playerHp = 0;
                float enemyHp = 0;
                if (Player != null)
                {
                    playerHp = Player.GetHp();
                }

                if (GameMng != null)
                {
                    enemyHp = GameMng.GetEnemyHp();
                }

                // Only a strictly lower player HP loses: 30 against 30 is a victory, and a missing
                // player or manager counts as 0 HP.
                if (playerHp < enemyHp)
                {
                    isVictory = false;
                }

                UIFinish.Show();
                // OnVictory follows Show directly and relies on Show having set Instance.
                UIFinish.Instance.OnVictory(isVictory);
            }
            else
            {
                DisplayTime();

                if (timeCoroutine != null)
                {
                    StopCoroutine(timeCoroutine);
                }

                // Each step starts the next, so the countdown is a chain of one-second waits.
                timeCoroutine = StartCoroutine(OnTimeDown(1f));
            }
        }
    }

    // ****************************************
    //	Function
    // ****************************************
    public void SetLbl(Character leftCharacter, Character rightCharacter)
    {
       
        for(int i = 0; i < lblCharacters.Length; i++)
        {
            // Even indexes get the left character and odd ones the right: with four labels, 0 and
            // 2 show the left character and 1 and 3 the right.
            if(i == 0 || i % 2 == 0) {
                lblCharacters[i].character = leftCharacter;
            }
            else
            {
                lblCharacters[i].character = rightCharacter;
            }
        }
    }

    public void OnLblDisplay(Character character, string name, float current, float max)
    {
        for (int i = 0; i < lblCharacters.Length; i++)
        {
            // Every label bound to the character is updated, so one character can have several
            // labels.
            if (lblCharacters[i].character.Equals(character)
                && lblCharacters[i].lblHp != null)
            {
                lblCharacters[i].lblHp.Display(name, current, max);
            }
        }
    }

    public void ShowTutorial()
    {
        if (btnPausing != null)
        {
            // The pause button hides even when the tutorial is skipped.
            btnPausing.gameObject.SetActive(false);
        }

        if (tutorial == null)
        {
            return;
        }


        tutorial.SetActive(false);

        TutorialManager tutorialMng = Singleton<TutorialManager>.Instance;
        // isDrag marks the tutorial as seen, so it shows only once; setting it and saving through
        // SetTutorial keeps later matches and the fight banner from opening it again.
        if(tutorialMng == null || tutorialMng.GetData().isDrag)
        {
            return;
        }

        Time.timeScale = 0;
        tutorial.SetActive(true);

        TutorialData param = tutorialMng.GetData();
        param.isDrag = true;
        tutorialMng.SetTutorial(param);
    }

    public void CloseTutorial()
    {
        if (btnPausing != null)
        {
            btnPausing.gameObject.SetActive(true);
        }

        if (tutorial != null)
        {
            tutorial.SetActive(false);
        }
        
        // Restores the configured time scale that ShowTutorial set to zero.
        Time.timeScale = GameConfig.originTime;
    }
}
