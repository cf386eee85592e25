/*
 * Shows the league reward in yellow. Closing it credits GameConfig.leagueReward coins, resets the
 * league and closes the dialog. The amount is the fixed config value, not one taken from the
 * league result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeageReward : Dialog<UILeageReward> {
    private CurrencyManager mCurrencyMng;
    private CurrencyManager CurrencyMng {
        get {
            if (mCurrencyMng == null && Singleton<CurrencyManager> .Instance != null) {
                mCurrencyMng = Singleton<CurrencyManager> .Instance;
            }
            return mCurrencyMng;
        }
    }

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
    private Text txtReward;
    [SerializeField]
    private Button btnClose;

    public static void Show() { Open();}

    private void OnEnable() {
        if (btnClose != null) {
            // Removing OnClose before adding it keeps a single copy across openings, so one tap
            // pays the reward once.
            btnClose.onClick.RemoveListener(OnClose);
            btnClose.onClick.AddListener(OnClose);
        }
        if (txtReward != null) {
            txtReward.text = GameConfig.GetCurrency(GameConfig.leagueReward);
            txtReward.color = Color.yellow;
        }
    }

    public void OnClose() {
        if (CurrencyMng != null) {
            // Coins are credited before the league is reset, and each step is skipped if its
            // manager is missing.
            CurrencyMng.Collect(Currency.coin, GameConfig.leagueReward);
        }
        if (CharacterMng != null) {
            CharacterMng.ResetLeague();
        }
        Dialog<UILeageReward> .Close();
    }
}
