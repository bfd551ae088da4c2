// Stand-in for the Appodeal ads plug-in: the static API, handing each call on to the client from AppodealAdsClientFactory.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        private static IAppodealAdsClient client;

        private static IAppodealAdsClient getInstance()
        {
            if (client == null)
                client = AppodealAdsClientFactory.GetAppodealAdsClient();
            return client;
        }

        public static void initialize(string appKey, int adTypes)
        {
            getInstance().initialize(appKey, adTypes);
        }

        public static void disableLocationPermissionCheck()
        {
            getInstance().disableLocationPermissionCheck();
        }

        public static bool isLoaded(int adTypes)
        {
            return getInstance().isLoaded(adTypes);
        }

        public static bool show(int adTypes)
        {
            return getInstance().show(adTypes);
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            getInstance().setAutoCache(adTypes, autoCache);
        }

        public static void cache(int adTypes)
        {
            getInstance().cache(adTypes);
        }
    }
}
