using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 부활 버튼 연출. 보상 광고를 본 뒤 게임 재개.
/// </summary>
public class UIRevice : Dialog<UIRevice> {
    // 객체 참조
    GameManager mGameMng;
    CharacterManager mCharacterMng;
    [SerializeField] Button btnRevival;
    [SerializeField] Button btnClose;
    [SerializeField] Image imgTimer;
    [SerializeField] Text txtTimer;

    // 멤버 변수
    float revivalTime = 0;

    // 멤버 변수 접근
    GameManager GameMng {
        get {
            if (mGameMng == null && Singleton<GameManager>.Instance != null) {
                mGameMng = Singleton<GameManager>.Instance;
            }
            return mGameMng;
        }
    }

    CharacterManager CharacterMng {
        get {
            if (mCharacterMng == null && Singleton<CharacterManager>.Instance != null) {
                mCharacterMng = Singleton<CharacterManager>.Instance;
            }
            return mCharacterMng;
        }
    }

    public static void Show() { Open(); }
    public static void Hide() { Close(); }

    void PlaySound()
    {
        SoundManager soundManager = Singleton<SoundManager>.Instance;
        if (soundManager != null)
        {
            soundManager.Play(AUDIO_KIND.SOUND, soundManager.sfxBubble, false);
        }
    }
    void OnEnable() {
        if (btnRevival != null) {
            // The listener of an earlier opening is dropped, so one tap asks for one ad.
            btnRevival.onClick.RemoveAllListeners();
            btnRevival.onClick.AddListener(() => {
                if (AdController.IsConnecting())
                {
                    Admanager.instance.PlayRewardedAd();
                    // Disabled while the ad plays to stop a second request; re-enabled on any
                    // result other than finished.
                    btnRevival.interactable = false;

                    // 보상 광고 시청 완료 후 부활 처리
                    Eventon<AdState>.EventDynamic += delegate(AdState state)
                    {
                        if (state != AdState.finished)
                        {
                            btnRevival.interactable = true;
                            return;
                        }

                        if (GameMng == null)
                            return;

                        GameObject player = GameMng.GetPlayer();
                        if (player == null || !player.GetComponent<Player>())
                            return;

                        // Revives the player and resumes play; the dialog hides only after a
                        // finished ad.
                        player.GetComponent<Player>().Regen();
                        GameMng.SetState(GameState.Play);
                        Hide();
                    };
                }
                else
                {
                    UIDisconnect.Show();
                }

            });
        }

        if (btnClose != null) {
            btnClose.onClick.RemoveListener(OnClose);
            btnClose.onClick.AddListener(OnClose);
        }

        // The countdown restarts from the full configured time each time the dialog opens.
        revivalTime = GameConfig.revivalTime;
        StartCoroutine(OnCountdown(0f));
    }

    /// <summary>
    /// 1초 단위로 타이머 감소 및 이미지·텍스트 갱신.
    /// </summary>
    IEnumerator OnCountdown(float time) {
        yield return new WaitForSeconds(time);

        PlaySound();

        // Each step takes 1 second off and waits 1 second; with revivalTime 10 the shown values are
        // 9, 8, ... 0, and the next step closes.
        if (revivalTime > 0) {
            revivalTime -= 1;

            if (imgTimer != null) {
                imgTimer.fillAmount = revivalTime / GameConfig.revivalTime;
            }
            if (txtTimer != null) {
                txtTimer.text = ((int)revivalTime).ToString();
            }

            StartCoroutine(OnCountdown(1f));
        }
        else {
            // Clamped to 0 so a negative remainder is not kept.
            revivalTime = 0;
            OnClose();
        }
    }

    /// <summary>
    /// 닫힘 시 결과 UI를 열어 패배 결과를 표시하고 다이얼로그를 닫는다.
    /// </summary>
    public void OnClose() {
        // Restores normal game speed before showing the result.
        Time.timeScale = GameConfig.originTime;

        // Opens the defeat result only if no result dialog is already shown, so it is not opened
        // twice.
        if (Dialog<UIFinish>.Instance == null) {
            UIFinish.Show();
            if (Dialog<UIFinish>.Instance != null) {
                (Dialog<UIFinish>.Instance as UIFinish).OnVictory(false);
            }
        }
        Hide();
    }

    /// <summary>전면 광고 재생.</summary>
    public void ShowInterstitial() {
        Admanager.instance.PlayAd();
    }

    /// <summary>보상 광고 재생.</summary>
    public void ShowRewarded() {
        Admanager.instance.PlayRewardedAd();
    }
}
