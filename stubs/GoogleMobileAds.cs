// Stand-in for the Google Mobile Ads plug-in: an ad service, not rebuilt. A load with an ad unit id succeeds, an empty id fails;
// a shown ad says on standard output what it shows. Only the members that src/ uses.
using System;

namespace GoogleMobileAds.Api;

public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }

public class AdSize {
    public static readonly AdSize Banner = new AdSize();
}

public class AdRequest {
    public class Builder {
        public AdRequest Build() => new AdRequest();
    }
}

public class AdFailedToLoadEventArgs : EventArgs {
    public string Message;
}

public class Reward : EventArgs {
    public string Type;
    public double Amount;
}

public class Ad {
    public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
    protected string adUnitId;
    bool loaded;

    protected void Load() {
        loaded = !string.IsNullOrEmpty(adUnitId);
        if (loaded) {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        } else {
            OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
        }
    }

    public bool IsLoaded() => loaded;

    protected void Open(string what) {
        Console.WriteLine("Ad shows " + what + " " + adUnitId);
        OnAdOpening?.Invoke(this, EventArgs.Empty);
    }

    protected void Close() {
        loaded = false;
        OnAdClosed?.Invoke(this, EventArgs.Empty);
    }
}

public class BannerView : Ad {
    readonly AdPosition position;

    public BannerView(string adUnitId, AdSize size, AdPosition position) {
        this.adUnitId = adUnitId;
        this.position = position;
    }

    public void LoadAd(AdRequest request) => Load();

    public void Show() {
        if (IsLoaded()) {
            Console.WriteLine("Ad shows banner " + adUnitId + " at " + position);
        }
    }

    public void Hide() => Console.WriteLine("Ad hides banner at " + position);

    public void Destroy() => Console.WriteLine("Ad destroys banner at " + position);
}

public class InterstitialAd : Ad {
    public InterstitialAd(string adUnitId) {
        this.adUnitId = adUnitId;
    }

    public void LoadAd(AdRequest request) => Load();

    public void Show() {
        Open("interstitial");
        Close();
    }
}

public class RewardBasedVideoAd : Ad {
    public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
    public event EventHandler<EventArgs> OnAdStarted;
    public event EventHandler<Reward> OnAdRewarded;

    public void LoadAd(AdRequest request, string adUnitId) {
        this.adUnitId = adUnitId;
        Load();
    }

    /// <summary>
    /// Opening, start, a fixed reward of 100 coins and closing all happen within this one call; in
    /// the real plug-in these events arrive later, as the user watches and dismisses the ad.
    /// </summary>
    public void Show() {
        Open("rewarded video");
        OnAdStarted?.Invoke(this, EventArgs.Empty);
        OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 100 });
        Close();
    }
}
