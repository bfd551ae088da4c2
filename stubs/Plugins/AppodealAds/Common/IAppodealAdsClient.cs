// Stand-in for the Appodeal ads plug-in: the interface of a platform's ads client.
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
        void initialize(string appKey, int adTypes);
        void disableLocationPermissionCheck();
        bool isLoaded(int adTypes);
        bool show(int adTypes);
        void setAutoCache(int adTypes, bool autoCache);
        void cache(int adTypes);
    }
}
