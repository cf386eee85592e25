/*
 * End-of-match dialog. Show opens it and asks for a rewarded ad, and OnEnable closes the pause and
 * revive dialogs, snapshots the coin balance and league points and shows them. OnVictory, which
 * the gameplay timer calls right after Show, picks the victory or game-over label and applies coin
 * and point results for both the player and the enemy match. It then hides the HUD, and after two
 * seconds Update counts the shown figures up to the new stored totals. OnClose resets the game,
 * broadcasts the Clear state and moves to the league screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIFinish : Dialog<UIFinish>
{
    private CurrencyManager mCurrencyMng;
    private CharacterManager mCharacterMng;
    private GameManager mGameMng;

    /// <summary>
    /// Shown coin and point values; they start at the snapshot taken in OnEnable and step toward
    /// the stored totals once counting starts.
    /// </summary>
    private double currentCoin;
    private int currentPoint;
    /// <summary>
    /// Gates Update; set by the OnDisplay coroutine two seconds after OnVictory.
    /// </summary>
    private bool isDisplay;

    [SerializeField] private Button btnClose;
    [SerializeField] private GameObject lblVictory;
    [SerializeField] private GameObject lblGameOver;
    [SerializeField] private Text txtBonusPoint;
    [SerializeField] private Text txtBonusCoin;
    [SerializeField] private Text txtCoin;
    [SerializeField] private Text txtPoint;

    
    private CurrencyManager CurrencyMng
    {
        get
        {
            if(mCurrencyMng == null && Singleton<CurrencyManager>.Instance != null)
            {
                mCurrencyMng = Singleton<CurrencyManager>.Instance;
            }
            return mCurrencyMng;
        }
    }

    private CharacterManager CharacterMng
    {
        get
        {
            if(mCharacterMng == null && Singleton<CharacterManager>.Instance != null)
            {
                mCharacterMng = Singleton<CharacterManager>.Instance;
            }

            return mCharacterMng;
        }
    }

    private GameManager GameMng
    {
        get
        {
            if(mGameMng == null && Singleton<GameManager>.Instance != null)
            {
                mGameMng = Singleton<GameManager>.Instance;
            }

            return mGameMng;
        }
    }

    // ****************************************
    //	Function
    // ****************************************	
    public static void Show()
    {
        Open();
        // The ad request runs on every opening, before any match result is applied.
        Admanager.instance.PlayRewardedAd();
    }

    public static void Hide()
    {
        Close();
    }

    private void PlaySound()
    {
        SoundManager soundMng =  Singleton<SoundManager>.Instance;
        if(soundMng != null)
        {
            soundMng.Play(AUDIO_KIND.SOUND, soundMng.sfxParrot, false);
        }
    }

    // ****************************************
    //	Override
    // ****************************************
    void OnEnable()
    {
        PlaySound();

        if (UIPause.Instance != null)
        {
            UIPause.Hide();
        }

        if (UIRevice.Instance != null)
        {
            UIRevice.Hide();
        }

        if (btnClose != null)
        {
            // Removed first, so a reopened dialog keeps one close handler.
            btnClose.onClick.RemoveListener(OnClose);
            btnClose.onClick.AddListener(OnClose);
        }

        // The snapshot comes before the rewards OnVictory adds, which is what makes the later
        // count-up visible.
        if (CurrencyMng != null)
        {
            currentCoin =  CurrencyMng.GetCurrency(Currency.coin) ;
        }

        if (CharacterMng != null)
        {
            currentPoint = CharacterMng.GetLeaguageData().player.point;
        }

        // Display Current
        if(txtCoin != null)
        {
            txtCoin.text = GameConfig.GetCurrency(currentCoin);
        }

        if(txtPoint != null)
        {
            txtPoint.text = currentPoint.ToString();


        }
    }

    private void Update()
    {
        // Nothing moves until the delayed OnDisplay has run, so the starting figures stay on
        // screen first.
        if (!isDisplay)
        {
            return;
        }

        DisplayCurrency();
        DisplayPoint();
    }

    private IEnumerator OnDisplay()
    {
        yield return new WaitForSeconds(2);
        // Skips starting the count if the dialog was closed during the wait.
        if (!gameObject.activeInHierarchy)
        {
            yield break;
        }

        isDisplay = true;

        
    }

    // ****************************************
    //	Para
    // ****************************************
    private void DisplayCurrency()
    {
        if(CurrencyMng == null)
        {
            return;
        }

        double max = CurrencyMng.GetCurrency(Currency.coin);
        // Only counts upward: a shown value already at or above the balance is left as is. Each
        // step is at least 1, and reaching the balance clamps to it and hides the bonus-coin
        // label.
        if (currentCoin < max)
        {
            double count = max - currentCoin/5;
            double increase =(max - currentCoin) /count;
            if (increase <= 1)
            {
                increase = 1;
            }

            currentCoin += increase;
            if (currentCoin >= max)
            {
                currentCoin = max;

                if(txtBonusCoin != null)
                {
                    txtBonusCoin.gameObject.SetActive(false);
                }
            }
        }

        if(txtCoin == null)
        {
            return;
        }
      
        string result = GameConfig.GetCurrency(currentCoin);
        txtCoin.text = result;
    }

    private void DisplayPoint()
    {
        if (CharacterMng == null)
        {
            return;
        }

        int max = CharacterMng.GetLeaguageData().player.point;
        int count = 0;
        int increase = 1;
        // Same upward-only count for league points in whole numbers; the bonus-point label hides
        // once the total is reached.
        if (currentPoint < max)
        {
            count = max - currentPoint/10;

             increase =(max - currentPoint) / count;
            if (increase <= 1)
            {
                increase = 1;
            }
            currentPoint += increase;
            if (currentPoint >= max)
            {
                currentPoint = max;

                if (txtBonusPoint != null)
                {
                    txtBonusPoint.gameObject.SetActive(false);
                }
            }
        }

        if(txtPoint == null)
        {
            return;
        }

        txtPoint.text = currentPoint.ToString();
    }

    /// <summary>
    /// Both label helpers ignore an unassigned object.
    /// </summary>
    private void EnableLblVictory(bool isEnable)
    {
        if(lblVictory != null)
        {
            lblVictory.SetActive(isEnable);
        }
    }

    private void EnableLblGameOver(bool isEnable)
    {
        if(lblGameOver != null)
        {
            lblGameOver.SetActive(isEnable);
        }
    }

    // ****************************************
    //	Function
    // ****************************************
    public void OnVictory(bool isVictory)
    {
        bool victory = true;
        if (txtBonusCoin != null)
        {
            // Both bonus labels are shown again for each result, since reaching a total hides
            // them.
            txtBonusCoin.gameObject.SetActive(true);
        }
        if (txtBonusPoint != null)
        {
            txtBonusPoint.gameObject.SetActive(true);
        }

        if (isVictory)
        {
            if (isVictory.Equals(victory))
            {
                EnableLblVictory(true);
                EnableLblGameOver(false);

                if (CurrencyMng != null)
                {
                    // The coin reward is collected here, after the OnEnable snapshot, so the shown
                    // coins count up by this amount.
                    CurrencyMng.Collect(Currency.coin, GameConfig.matchReward);
                }

                if (CharacterMng != null)
                {
                    CharacterMng.AddPoint(true);
                }

                if (txtBonusCoin != null)
                {
                    txtBonusCoin.text = "+" + GameConfig.matchReward;
                }

                if (txtBonusPoint != null)
                {
                    txtBonusPoint.text = "+" + GameConfig.matchPoint;
                }

                // The opponent's result is recorded with the opposite flag to the player's, then
                // league points are updated.
                MatchBase enemyMatch = CharacterMng.GetEnemyMatch();
                CharacterMng.AddPoint(enemyMatch.name, false);

                CharacterMng.AddLeaguePoint();
            }
        }
        else
        {
            EnableLblVictory(false);
            EnableLblGameOver(true);

            if (txtBonusCoin != null)
            {
                txtBonusCoin.text = "+" + 0;
            }

            if (txtBonusPoint != null)
            {
                txtBonusPoint.text = "+" + 0;
            }

            if (CharacterMng == null)
            {
                return;
            }

            // Defeat mirrors victory: the player gets false, the opponent true, and no coins are
            // collected.
            CharacterMng.AddPoint(false);

            MatchBase enemyMatch = CharacterMng.GetEnemyMatch();
            CharacterMng.AddPoint(enemyMatch.name, true);

            CharacterMng.AddLeaguePoint();
        }
       
        if(UIGameplay.Instance != null)
        {
            UIGameplay.Hide();
        }
        // Starts the two-second delay before the counting in Update begins.
        StartCoroutine(OnDisplay());
    }

    public void OnClose()
    {
        if (GameMng != null)
        {
            GameMng.SetGame();
        }

        // UIGameplay listens for Clear and responds by stopping its timer and hiding itself.
        Eventon<GameState>.Trigger(GameState.Clear);

      
        UILeage.Show();
        Hide();
    }
}
