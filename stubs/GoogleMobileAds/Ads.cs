// Stand-in for the mobile ads plug-in (an ad service, not rebuilt): a load succeeds at once, Show
// shows nothing and raises the ad's events, and a shown ad is spent until it is loaded again.
// AdRequest.NoFill (not the plug-in's API) makes every load fail, as with no network.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        /// <summary>Set by a host or test: loads fail as when no ad can be had.</summary>
        public static bool NoFill;

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class CustomNativeTemplateAd
    {
    }

    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = !AdRequest.NoFill;
            if (!loaded && OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: interstitial shown");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = !AdRequest.NoFill;
            if (loaded && OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            if (!loaded && OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: rewarded video shown");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "continue", Amount = 1 });
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
