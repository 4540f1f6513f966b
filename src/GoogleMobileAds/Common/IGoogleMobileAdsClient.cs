using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Results arrive only through these events; LoadAd returns nothing.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Triggers when the ad Loader fails to load an ad.
        event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>
            OnAdFailedToLoad;

        // Triggers when a CustomNative template ad is received.
        event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;
        // Loads the ad with specified request.
        void LoadAd(GoogleMobileAds.Api.AdRequest request);
    }
}







namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Wraps one loaded custom template ad. Asset data is fetched by key rather than exposed as
    /// fields.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Gets the ID associated with this native template.
        string GetTemplateId();

        // Gets the image (byte array) based to the key specified.
        byte[] GetImageByteArray(string key);
        // Gets the list of keys of the images available with
        // this native ad
        List<string> GetAvailableAssetNames();
        /// <summary>
        /// Text is looked up by key, like the image bytes above.
        /// </summary>
        string GetText(string key);
        void PerformClick(string assetName);

        // Records the impression associated with this ad.
        void RecordImpression();
    }
}
