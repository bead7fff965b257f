/*
 * Has the same shape as the banner client. CreateNativeExpressAdView places a view using an ad
 * unit id, size and position, LoadAd requests its content, and show, hide and destroy act on that
 * view. Five events report load success, load failure, opening, closing and leaving the
 * application.
 */
using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// The interface for a NativeExpressAdView.
    /// </summary>
    internal interface INativeExpressAdClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;
        
        void CreateNativeExpressAdView(
                string adUnitId, 
                AdSize adSize, 
                AdPosition position);
        void LoadAd(AdRequest request);
        void ShowNativeExpressAdView();
        void HideNativeExpressAdView();
        void DestroyNativeExpressAdView();
    }
}
