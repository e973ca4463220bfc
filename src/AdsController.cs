/*
 * Forwards UI button calls to the persistent AdmobScript instance: one method per banner position,
 * plus the interstitial and the rewarded video. Start requests a rewarded video, so
 * AdmobScript.instance must already exist when this scene starts.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsController : MonoBehaviour {
    public static AdsController instance;

    /// <summary>
    /// Overwritten on each Awake, so GameManager.ShowAdmob reaches the AdsController that awakened
    /// last.
    /// </summary>
    void Awake() {
        instance = this;
    }

    void Start() {
        AdmobScript.instance.RequestRewaredVideo();
    }

    public void ShowIntertestial() {
        AdmobScript.instance.ShowInterstital();
    }

    public void ShowBannerTL() {
        AdmobScript.instance.ShowBanner(AdPosition.TopLeft);
    }

    public void ShowBannerTC() {
        AdmobScript.instance.ShowBanner(AdPosition.Top);
    }

    public void ShowBannerTR() {
        AdmobScript.instance.ShowBanner(AdPosition.TopRight);
    }

    public void ShowBannerBC() {
        AdmobScript.instance.ShowBanner(AdPosition.Bottom);
    }

    public void ShowBannerBT() {
        AdmobScript.instance.ShowBanner(AdPosition.BottomLeft);
    }

    public void ShowBannerBR() {
        AdmobScript.instance.ShowBanner(AdPosition.BottomRight);
    }

    public void ShowVideoAdmob() {
        AdmobScript.instance.ShowVideo();
    }
}
