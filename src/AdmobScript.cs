/*
 * Wraps the Google Mobile Ads SDK in one object that persists across scenes and loads and shows a
 * banner, an interstitial and a rewarded video; each request reads the Android id fields. Awake
 * keeps the first instance and destroys later copies, so other scripts reach the ads through the
 * static instance. An interstitial is requested in OnEnable and again after every close, so a new
 * one starts loading after each show. The rewarded video is loaded on request and reloaded
 * whenever ShowVideo finds none ready. Banners are rebuilt on every ShowBanner call, and most
 * event handlers only log.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobScript : MonoBehaviour {
    /// <summary>
    /// Ad unit ids set in the Inspector; the request methods below read only the Android group.
    /// </summary>
    [Header("-----ANDROID IDS-----")]
    public string admobAndroidBannerID;
    public string admobAndroidIntertestialID;
    public string admobAndroidRewadedAdID;
    [Header("-----IOS IDS-----")]
    public string admobIOSBannerID;
    public string admobIOSIntertestialID;
    public string admobIOSRewadedAdID;

    /// <summary>
    /// Assigned by the first AdmobScript to run Awake and null before that, so callers such as
    /// AdsController and TestAds depend on that object having awakened first.
    /// </summary>
    public static AdmobScript instance;

    /// <summary>
    /// Holds only the most recent banner, because every RequestBannerAd method overwrites it with a
    /// new BannerView.
    /// </summary>
    private BannerView bannerView;
    /// <summary>
    /// Replaced by a new InterstitialAd on every RequestIntestitial call.
    /// </summary>
    private InterstitialAd intertstitialAd;
    /// <summary>
    /// Points at the SDK's shared RewardBasedVideoAd.Instance once RequestRewaredVideo runs, and is
    /// null until then.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set true as soon as a banner is requested and shown, not when it finishes loading, and
    /// cleared by HideBannerView; ShowBanner reads it to decide whether to hide the old banner
    /// first.
    /// </summary>
    private bool isbannerLoaded;
    /// <summary>
    /// The rewarded video object is shared and is re-requested many times, so this flag keeps its
    /// handlers from being added more than once, which would run each handler twice per event.
    /// </summary>
    private bool rewardBasedEventHandlersSet;

    /// <summary>
    /// The surviving instance keeps its loaded ads through scene loads; a copy in a later scene
    /// destroys its own GameObject.
    /// </summary>
    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Starts the first interstitial load when the component is enabled, so one can be ready before
    /// ShowInterstital is first called.
    /// </summary>
    void OnEnable() {
        RequestIntestitial();
    }

    /// <summary>
    /// Each InterstitialAd has its own events, so this is run right after every new object is
    /// created.
    /// </summary>
    void InterstitalAdEventsOnEanble() {
        intertstitialAd.OnAdLoaded += IntertstitialAdHandleOnAdLoaded;
        intertstitialAd.OnAdFailedToLoad += IntertstitialAdHandleOnAdFailedToLoad;
        intertstitialAd.OnAdOpening += IntertstitialAdHandleOnAdOpened;
        intertstitialAd.OnAdClosed += IntertstitialAdHandleOnAdClosed;
        intertstitialAd.OnAdLeavingApplication += IntertstitialAdHandleOnAdLeavingApplication;
    }

    /// <summary>
    /// Runs after LoadAd in RequestRewaredVideo, so on the first request the handlers are attached
    /// after the load has already started.
    /// </summary>
    void AdmobVideoAdEvents() {
        if (!rewardBasedEventHandlersSet) {
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoAd;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            Debug.Log("handlers Set");
            rewardBasedEventHandlersSet = true;
        }
    }

    /// <summary>
    /// Attaches the logging handlers to the banner that was just created.
    /// </summary>
    void BannerAdEventsOnEanble() {
        bannerView.OnAdLoaded += BannerViewHandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += BannerViewHandleOnAdFailedToLoad;
        bannerView.OnAdOpening += BannerViewHandleOnAdOpened;
        bannerView.OnAdClosed += BannerViewHandleOnAdClosed;
        bannerView.OnAdLeavingApplication += BannerViewHandleOnAdLeavingApplication;
    }

    /// <summary>
    /// Detaches handlers from the current banner, if one exists, and from the current interstitial;
    /// the rewarded video handlers stay attached.
    /// </summary>
    void OnDisable() {
        if (bannerView != null) {
            bannerView.OnAdLoaded -= BannerViewHandleOnAdLoaded;
            bannerView.OnAdFailedToLoad -= BannerViewHandleOnAdFailedToLoad;
            bannerView.OnAdOpening -= BannerViewHandleOnAdOpened;
            bannerView.OnAdClosed -= BannerViewHandleOnAdClosed;
            bannerView.OnAdLeavingApplication -= BannerViewHandleOnAdLeavingApplication;
        }
        intertstitialAd.OnAdLoaded -= IntertstitialAdHandleOnAdLoaded;
        intertstitialAd.OnAdFailedToLoad -= IntertstitialAdHandleOnAdFailedToLoad;
        intertstitialAd.OnAdOpening -= IntertstitialAdHandleOnAdOpened;
        intertstitialAd.OnAdClosed -= IntertstitialAdHandleOnAdClosed;
        intertstitialAd.OnAdLeavingApplication -= IntertstitialAdHandleOnAdLeavingApplication;
    }

    /// <summary>
    /// Creates a new top-left banner, wires its events, then loads and shows it; the five other
    /// RequestBannerAd methods repeat these steps and differ only in AdPosition.
    /// </summary>
    public void RequestBannerAdTL() {
        string adUnitId = admobAndroidBannerID;
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.TopLeft);
        BannerAdEventsOnEanble();
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        // The flag is set right after LoadAd, so it means a banner was requested, and it stays
        // true even if loading fails.
        isbannerLoaded = true;
        bannerView.Show();
    }

    public void RequestBannerAdTR() {
        string adUnitId = admobAndroidBannerID;
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.TopRight);
        BannerAdEventsOnEanble();
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        isbannerLoaded = true;
        bannerView.Show();
    }

    public void RequestBannerAdTC() {
        string adUnitId = admobAndroidBannerID;
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        BannerAdEventsOnEanble();
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        isbannerLoaded = true;
        bannerView.Show();
    }

    public void RequestBannerAdBL() {
        string adUnitId = admobAndroidBannerID;
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.BottomLeft);
        BannerAdEventsOnEanble();
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        isbannerLoaded = true;
        bannerView.Show();
    }

    public void RequestBannerAdBR() {
        string adUnitId = admobAndroidBannerID;
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.BottomRight);
        BannerAdEventsOnEanble();
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        isbannerLoaded = true;
        bannerView.Show();
    }

    public void RequestBannerAdBC() {
        string adUnitId = admobAndroidBannerID;
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        BannerAdEventsOnEanble();
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        isbannerLoaded = true;
        bannerView.Show();
    }

    /// <summary>
    /// Builds a new interstitial for each load and attaches handlers before LoadAd so the loaded
    /// and failed events reach them.
    /// </summary>
    public void RequestIntestitial() {
        string adUnitId = admobAndroidIntertestialID;
        intertstitialAd = new InterstitialAd(adUnitId);
        InterstitalAdEventsOnEanble();
        AdRequest request = new AdRequest.Builder().Build();
        intertstitialAd.LoadAd(request);
    }

    /// <summary>
    /// Uses the SDK's shared rewarded instance with the Android rewarded id; repeated calls start
    /// new loads without adding duplicate handlers.
    /// </summary>
    public void RequestRewaredVideo() {
        string adUnitId = admobAndroidRewadedAdID;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
        AdmobVideoAdEvents();
    }

    /// <summary>
    /// Example: a banner shows at TopLeft and ShowBanner(Bottom) is called; the flag is true, so
    /// the old banner is hidden and the flag cleared, then the second check passes and
    /// RequestBannerAdBC builds a bottom banner. An AdPosition that matches no case still hides the
    /// old banner and requests nothing.
    /// </summary>
    public void ShowBanner(AdPosition e) {
        if (isbannerLoaded) {
            HideBannerView();
        }
        if (!isbannerLoaded) {
            switch (e) {
                case AdPosition.Top:
                    RequestBannerAdTC();
                    break;
                case AdPosition.TopLeft:
                    RequestBannerAdTL();
                    break;
                case AdPosition.TopRight:
                    RequestBannerAdTR();
                    break;
                case AdPosition.Bottom:
                    RequestBannerAdBC();
                    break;
                case AdPosition.BottomLeft:
                    RequestBannerAdBL();
                    break;
                case AdPosition.BottomRight:
                    RequestBannerAdBR();
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the banner without destroying it and clears the flag, so the next ShowBanner builds a
    /// new one; bannerView must already be set.
    /// </summary>
    public void HideBannerView() {
        bannerView.Hide();
        isbannerLoaded = false;
    }

    /// <summary>
    /// Releases the native banner but leaves both isbannerLoaded and the bannerView field
    /// unchanged.
    /// </summary>
    public void Destroybanner() {
        bannerView.Destroy();
    }

    /// <summary>
    /// Does nothing when no interstitial is loaded, and does not request one here; new loads come
    /// only from OnEnable and the close handler.
    /// </summary>
    public void ShowInterstital() {
        if (intertstitialAd.IsLoaded()) {
            intertstitialAd.Show();
        }
    }

    /// <summary>
    /// When no video is ready, this call shows nothing and starts a new load, so a later call can
    /// succeed.
    /// </summary>
    public void ShowVideo() {
        if (rewardBasedVideo.IsLoaded()) {
            Debug.Log("SHowing RewardedVideo");
            rewardBasedVideo.Show();
        } else {
            Debug.Log("can't Show Rewded Video");
            RequestRewaredVideo();
        }
    }

    /// <summary>
    /// The banner, interstitial and rewarded handlers below only log, except the interstitial close
    /// handler and the reward handler.
    /// </summary>
    public void BannerViewHandleOnAdLoaded(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "BannerViewHandleOnAdLoaded() was fired");
    }

    public void BannerViewHandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        Debug.Log("Interstitial Failed to load: " + args.Message);
    }

    public void BannerViewHandleOnAdOpened(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "BannerViewHandleOnAdOpened() was fired");
    }

    public void BannerViewHandleOnAdClosed(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "BannerViewHandleOnAdClosed() was fired");
    }

    public void BannerViewHandleOnAdLeavingApplication(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "BannerViewHandleOnAdLeavingApplication() was fired");
    }

    public void IntertstitialAdHandleOnAdLoaded(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "IntertstitialAdHandleOnAdLoaded() was fired");
    }

    public void IntertstitialAdHandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        Debug.Log("Interstitial Failed to load: " + args.Message);
    }

    public void IntertstitialAdHandleOnAdOpened(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "IntertstitialAdHandleOnAdOpened() was fired");
    }

    /// <summary>
    /// Requests the next interstitial as soon as the shown one closes, replacing the field and
    /// wiring handlers on the new object.
    /// </summary>
    public void IntertstitialAdHandleOnAdClosed(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "IntertstitialAdHandleOnAdClosed was fired");
        RequestIntestitial();
    }

    public void IntertstitialAdHandleOnAdLeavingApplication(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + "IntertstitialAdHandleOnAdLeavingApplication() was fired");
    }

    /// <summary>
    /// Reads the reward type and amount from the SDK's Reward arguments and only logs them; no
    /// reward is granted here.
    /// </summary>
    public void HandleRewardBasedVideoAd(object sender, Reward args) {
        string type = args.Type;
        double amount = args.Amount;
        Debug.Log("User rewarded with: " + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + " Was Fires");
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + " HandleRewardBasedVideoFailedToLoad() Was Fires");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + " Was Fires");
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + " Was Fires");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
        Debug.Log(GetType().ToString() + " Was Fires");
    }
}
