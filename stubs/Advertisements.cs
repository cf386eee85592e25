// Stand-in of the Unity Ads service (UnityEngine.Advertisements): no ad is fetched or shown. A
// placement is ready once the service is initialized; Show tells each listener that the ad started
// at once and that it finished on a later frame, as a real ad ends after it has played. Only a
// test's own call (StandIn.Ads.SetReady) makes a placement not ready.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public enum BannerPosition { TOP_LEFT, TOP_CENTER, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, CENTER }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        internal static bool initialized;
        internal static readonly HashSet<string> notReady = new HashSet<string>();
        private static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();

        public static void Initialize(string gameId) => initialized = true;

        public static void AddListener(IUnityAdsListener listener) => listeners.Add(listener);

        public static bool IsReady(string placementId) => initialized && !notReady.Contains(placementId);

        public static void Show(string placementId)
        {
            if (!IsReady(placementId))
            {
                foreach (IUnityAdsListener l in Live()) l.OnUnityAdsDidError("Placement " + placementId + " is not ready");
                return;
            }
            Recorder.Ads.Add(placementId);
            foreach (IUnityAdsListener l in Live()) l.OnUnityAdsDidStart(placementId);
            Engine.nextFrame.Add(() =>
            {
                foreach (IUnityAdsListener l in Live()) l.OnUnityAdsDidFinish(placementId, ShowResult.Finished);
            });
        }

        private static List<IUnityAdsListener> Live()
        {
            listeners.RemoveAll(l => l is Object o && o == null);
            return listeners.ToList();
        }

        public static class Banner
        {
            public static void SetPosition(BannerPosition position) { }

            public static void Show(string placementId) => Recorder.Ads.Add("banner " + placementId);
        }
    }
}

namespace StandIn
{
    /// <summary>Test-only control of the ad stand-in.</summary>
    public static class Ads
    {
        public static void SetReady(string placementId, bool ready)
        {
            if (ready) UnityEngine.Advertisements.Advertisement.notReady.Remove(placementId);
            else UnityEngine.Advertisements.Advertisement.notReady.Add(placementId);
        }
    }
}
