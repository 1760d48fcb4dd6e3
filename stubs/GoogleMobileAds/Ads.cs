// Stand-in for the Google Mobile Ads service (not this project's; no ad network is reached): ads
// load at once, or fail while AdRequest.NoFill is set, and Show plays them through at once.
using System;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        /// <summary>
        /// The stand-in's switch: while set, every load fails with no fill.
        /// </summary>
        public static bool NoFill;

        public sealed class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    public sealed class Reward : EventArgs
    {
    }

    public abstract class Ad
    {
        bool _isLoaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded() => _isLoaded;

        protected void Load()
        {
            _isLoaded = !AdRequest.NoFill;
            if (_isLoaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        /// <summary>
        /// Opens the ad, plays it through and closes it; it is no longer loaded.
        /// </summary>
        public void Show()
        {
            _isLoaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Play();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Play()
        {
        }

        protected void Unload()
        {
            _isLoaded = false;
        }
    }

    public sealed class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request) => Load();

        public void Destroy() => Unload();
    }

    public sealed class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        protected override void Play()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
