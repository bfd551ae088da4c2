// Stand-in for the Appodeal ads plug-in's Android client: no network. It logs each call; an ad type
// counts as loaded once cached, and showing it uses that load up.
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
        private int loaded;
        private int autoCache = Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO;

        public void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal: initialize " + Name(adTypes));
            // Any auto-cached types among those initialized are marked loaded at once; the
            // plug-in's client instead passes these calls to the Appodeal Android SDK, which loads
            // ads over the network.
            loaded |= adTypes & autoCache;
        }

        public void disableLocationPermissionCheck()
        {
            Debug.Log("Appodeal: location permission check disabled");
        }

        public bool isLoaded(int adTypes)
        {
            bool result = (loaded & adTypes) != 0;
            Debug.Log("Appodeal: " + Name(adTypes) + (result ? " is loaded" : " is not loaded"));
            return result;
        }

        public bool show(int adTypes)
        {
            if ((loaded & adTypes) == 0)
            {
                Debug.Log("Appodeal: no " + Name(adTypes) + " loaded to show");
                return false;
            }

            Debug.Log("Appodeal: show " + Name(adTypes));
            loaded &= ~adTypes;
            return true;
        }

        public void setAutoCache(int adTypes, bool autoCache)
        {
            Debug.Log("Appodeal: auto-cache " + Name(adTypes) + " " + (autoCache ? "on" : "off"));
            if (autoCache)
                this.autoCache |= adTypes;
            else
                this.autoCache &= ~adTypes;
        }

        public void cache(int adTypes)
        {
            Debug.Log("Appodeal: cache " + Name(adTypes));
            loaded |= adTypes;
        }

        private static string Name(int adTypes)
        {
            string name = string.Empty;
            if ((adTypes & Appodeal.REWARDED_VIDEO) != 0)
                name = "rewarded video";
            if ((adTypes & Appodeal.INTERSTITIAL) != 0)
                name += (name.Length > 0 ? " and " : string.Empty) + "interstitial";
            return name;
        }
    }
}
