/*
 * LoadAd sends a request, and results arrive through the failure event or the custom native
 * template loaded event.
 */
using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    internal interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
