/*
 * Shows Unity Ads placements for Android. Start initialises the SDK with gameId, registers this
 * object for ad callbacks and begins showing the bottom banner. The banner is retried once per
 * second until its placement is ready, while the interstitial and rewarded ads are shown only when
 * requested. A fully watched rewarded ad raises AdState.finished through Eventon, which is the
 * only callback that does more than log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class Admanager : MonoBehaviour, IUnityAdsListener
{
    /// <summary>
    /// Set in Start, so it is still null for any caller that runs before this object's Start.
    /// </summary>
    public static Admanager instance;

    /// <summary>
    /// As a public field, a value set in the Inspector replaces this default before Start passes it
    /// to Initialize.
    /// </summary>
    public string gameId = "YOUR_UNITY_ADS_GAME_ID";

    void Start()
    {
        instance = this;

        Advertisement.Initialize(gameId);
        // Registering here routes the ready, error, start and finish callbacks below for every
        // placement, until OnDestroy removes it.
        Advertisement.AddListener(this);

        ShowBaner();
    }

    void OnDestroy()
    {
        // A destroyed manager hears no more ad results.
        Advertisement.RemoveListener(this);
    }

    public void PlayAd()
    {
        // If the interstitial is not ready the call does nothing, unlike the rewarded path, which
        // shows UINoAd.
        if (Advertisement.IsReady("Interstitial_Android"))
        {
            Advertisement.Show("Interstitial_Android");

        }
    }

    //광고 보면 보상
    public void PlayRewardedAd()
    {
        if(Advertisement.IsReady("Rewarded_Android"))
        {
            Advertisement.Show("Rewarded_Android");
        }
        else
        {
            Debug.Log("Rewarded ad is not ready!");
            UINoAd.Show();
        }
    }

    public void ShowBaner()
    {
        if (Advertisement.IsReady("Banner_Android"))
        {
            Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);
            Advertisement.Banner.Show("Banner_Android");
        }
        else
        {
            // Each retry waits 1 second and calls back into this method, so the banner appears on
            // the first check at which its placement is ready.
            StartCoroutine(RepeatShowBanner());
        }
    }

    IEnumerator RepeatShowBanner()
    {
        yield return new WaitForSeconds(1f);
        ShowBaner();
    }

    public void OnUnityAdsReady(string placementId)
    {
        Debug.Log("ADS ARE READY!");
    }

    public void OnUnityAdsDidError(string message)
    {
        Debug.Log("ERROR: " + message);
    }

    public void OnUnityAdsDidStart(string placementId)
    {
        Debug.Log("VIDEO STARTED");
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        // Skipped or failed views, and finishes for any other placement, raise no reward event.
        if (placementId == "Rewarded_Android" && showResult == ShowResult.Finished)
        {
            //보상
            Debug.Log("PLAYER SHOULD BE REWARDED!");
            Eventon<AdState>.Trigger(AdState.finished);
        }
    }
}
