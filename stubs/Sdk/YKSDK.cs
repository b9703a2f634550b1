// Stand-in for the YKSDK channel and ad SDK: shows nothing. A rewarded video (ad type "3") that is
// shown is reported as watched to the end, then closed; banner and native ads do nothing.
using System;

namespace YKSDK.ChannelSDK.Common
{
    public class ChannelEventArgs : EventArgs { public string Message { get; set; } }

    public class ChannelClient
    {
        public event EventHandler<ChannelEventArgs> OnInitializeFailed;
        public event EventHandler<ChannelEventArgs> OnResumePurchase;
        public void InitStoreClient() { }
        public void ShowTips(string message) => UnityEngine.Debug.Log("[channel] tips: " + message);
        public void OnExit() => UnityEngine.Debug.Log("[channel] exit dialog");
        public void MoreGame() => UnityEngine.Debug.Log("[channel] more games");
    }
}

namespace YKSDK.ChannelAds.Common
{
    public class AdEventArgs : EventArgs { public string Message { get; set; } }
}

namespace YKSDK.ChannelAds
{
    using YKSDK.ChannelAds.Common;

    public class ChannelAdsClient
    {
        const string RewardedVideo = "3";
        string adType;
        public event EventHandler<AdEventArgs> OnAdClosed;
        public event EventHandler<AdEventArgs> OnAdRewarded;
        public event EventHandler<AdEventArgs> OnAdFailedToLoad;

        public void CreateChannelAds(string type) { adType = type; }

        public void ShowChannelAds()
        {
            if (adType != RewardedVideo) return;
            OnAdRewarded?.Invoke(this, new AdEventArgs());
            OnAdClosed?.Invoke(this, new AdEventArgs());
        }
    }
}
