using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class AdMobManager : MonoBehaviour
{
    private static AdMobManager _sharedInstance;

    //광고 종료 처리 콜백
    private VoidCallback _adFinishCallback;
    private VoidCallback _adFailedCallback;
    private VoidCallback _adClosedCallback;
    //보상형 동영상 광고
    private RewardBasedVideoAd _rewardBasedVideo;
    private AdRequest _rewardedAdRequest;

    private AdRequest _interstitialViewRequest;
    private InterstitialAd _interstitialAd;
    public int _interstitialCoolTime;

    public delegate void VoidCallback();


    public static AdMobManager GetSharedInstance()
    {
        if(_sharedInstance == null)
        {
            var gameObject = new GameObject("AdMobManager");
            _sharedInstance = gameObject.AddComponent<AdMobManager>();
            DontDestroyOnLoad(gameObject);
        }
        return _sharedInstance;
    }
    private void Awake()
    {
        this._rewardBasedVideo = RewardBasedVideoAd.Instance;
        this._rewardedAdRequest = new AdRequest.Builder().Build();
        this._rewardBasedVideo.LoadAd(this._rewardedAdRequest, Constants._rewardedAdId);

        // Called when an ad request has successfully loaded.
        this._rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this._rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this._rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this._rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this._rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this._rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this._rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        this._interstitialViewRequest = new AdRequest.Builder().Build();
        this.CreateInterstitial();
    }
    private void Start()
    {
        
    }
    public void SetOnInterstitialAd()
    {
        if (this._interstitialAd.IsLoaded())
            this._interstitialAd.Show();
        else
            StartCoroutine(DelayInterstitialLoad());
    }

    private void CreateInterstitial()
    {
        this._interstitialAd = new InterstitialAd(Constants._interstitialAdId);
        this._interstitialAd.LoadAd(this._interstitialViewRequest);

        this._interstitialAd.OnAdLoaded += (object sender, System.EventArgs e) =>
        {
            Debug.Log("Interstitial Ad Loaded");
        };

        this._interstitialAd.OnAdOpening += (object sender, System.EventArgs e) =>
        {
            Debug.Log("Interstitial open");

            StartCoroutine(SetOnOffSound(false));
        };

        this._interstitialAd.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs e) =>
        {
            Debug.Log("Interstitial Ad Load Failed : " + e.Message);
        };

        this._interstitialAd.OnAdClosed += (object sender, System.EventArgs e) =>
        {
            StartCoroutine(SetOnOffSound(true));
            StartCoroutine(DelayInterstitialLoad());
        };

        this._interstitialAd.OnAdLeavingApplication += (object sender, System.EventArgs e) =>
        {
           

        };
    }
    IEnumerator SetOnOffSound(bool isOn)
    {
        yield return new WaitForSeconds(0.1f);
#if UNITY_STANDALONE_WIN

#else
        AudioManager.GetSharedInstance().SetBgmVolume(isOn ? 1 : 0);
        AudioManager.GetSharedInstance().SetSfxVolume(isOn && !AudioManager.GetSharedInstance().IsSfxMute() ? 1 : 0);
#endif
    }
    IEnumerator DelayInterstitialLoad()
    {
        yield return new WaitForSeconds(1.0f);
#if UNITY_STANDALONE_WIN

#else
        this._interstitialAd.Destroy();
        this._interstitialAd = null;

        this.CreateInterstitial();
#endif
    }

    public void ShowVideoAd(VoidCallback adFinishCallback, VoidCallback adCloseCallback, VoidCallback adFailedCallback)
    {
        if (this._rewardBasedVideo.IsLoaded())
        {
            this._adFinishCallback = adFinishCallback;
            this._adClosedCallback = adCloseCallback;
            this._rewardBasedVideo.Show();
        } else
        {
            this._adFailedCallback = adFailedCallback;
            this._adFailedCallback();

            // Load another ad.
            AdRequest request = new AdRequest.Builder().Build();
            this._rewardBasedVideo.LoadAd(request, Constants._rewardedAdId);
        }
    }
    IEnumerator DelayProcessCallback()
    {
        yield return new WaitForSecondsRealtime(0.1f);

        if(this._adFinishCallback != null)
        {
            this._adFinishCallback();
            this._adFinishCallback = null;
        }
    }


    #region RewardBasedVideo callback handlers

    private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("Ad Loaded");
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Ad Load Failed : " + args.Message);
        StartCoroutine(SetOnOffSound(true));
    }

    private void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        StartCoroutine(SetOnOffSound(false));
    }

    private void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        StartCoroutine(DelayProcessCallback());
    }

    private void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        _rewardBasedVideo.LoadAd(_rewardedAdRequest, Constants._rewardedAdId);
        StartCoroutine(SetOnOffSound(true));

        if (this._adClosedCallback != null)
            this._adClosedCallback();
    }

    private void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
    }

    #endregion

}
