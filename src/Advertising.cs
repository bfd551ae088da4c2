/*
 * Starts Appodeal for rewarded video and interstitial ads. ShowAds shows a rewarded video if one
 * is loaded, otherwise an interstitial, and otherwise still requests a rewarded video. It then
 * resets countSession and caches the next rewarded video manually.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class Advertising : MonoBehaviour {
    public static int countSession;
    void Start()
    {
        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO | Appodeal.INTERSTITIAL);
    }

    void Update()
    {

    }

    public static void ShowAds()
    {     
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        else if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
        else
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        countSession = 0;
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, false);
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
    }
}
