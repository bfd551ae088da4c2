/*
 * Supplies the ads client: every call returns a new Android client, whatever the platform.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

using AppodealAds.Unity.Android;

namespace AppodealAds.Unity
{
    internal class AppodealAdsClientFactory {
        internal static IAppodealAdsClient GetAppodealAdsClient() {
            return new AndroidAppodealClient();
        }
    }
}
