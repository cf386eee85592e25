// Stand-in of the Unity Ads service (UnityEngine.Advertisements): no ad is fetched or shown. A
// placement is ready once the service is initialized and while the internet is reachable, as a
// real ad service fetches its ads online; Show tells each listener that the ad started at once and
// that it finished on a later frame, as a real ad ends after it has played.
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
        private static bool initialized;
        private static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();

        public static void Initialize(string gameId) => initialized = true;

        public static void AddListener(IUnityAdsListener listener) => listeners.Add(listener);

        public static void RemoveListener(IUnityAdsListener listener) => listeners.Remove(listener);

        public static bool IsReady(string placementId) => initialized && Engine.Online;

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

        private static List<IUnityAdsListener> Live() => listeners.ToList();

        public static class Banner
        {
            public static void SetPosition(BannerPosition position) { }

            public static void Show(string placementId) => Recorder.Ads.Add("banner " + placementId);
        }
    }
}
