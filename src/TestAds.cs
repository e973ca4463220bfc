/*
 * Test buttons that call AdmobScript.instance directly to show an interstitial, a rewarded video
 * or a banner, and to hide the banner.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class TestAds : MonoBehaviour {
    private int count;

    public void Intertestial() {
        AdmobScript.instance.ShowInterstital();
    }

    public void Video() {
        AdmobScript.instance.ShowVideo();
    }

    /// <summary>
    /// Cycles through banner positions on each call: count % 6 picks the case before count is
    /// incremented, so 0 gives TopLeft, 5 gives BottomRight and 6 wraps back to TopLeft.
    /// </summary>
    public void Banner() {
        switch (count % 6) {
            case 0:
                AdmobScript.instance.ShowBanner(AdPosition.TopLeft);
                break;
            case 1:
                AdmobScript.instance.ShowBanner(AdPosition.Top);
                break;
            case 2:
                AdmobScript.instance.ShowBanner(AdPosition.TopRight);
                break;
            case 3:
                AdmobScript.instance.ShowBanner(AdPosition.Bottom);
                break;
            case 4:
                AdmobScript.instance.ShowBanner(AdPosition.BottomLeft);
                break;
            case 5:
                AdmobScript.instance.ShowBanner(AdPosition.BottomRight);
                break;
        }
        count++;
    }

    public void Hide() {
        AdmobScript.instance.HideBannerView();
    }

    public void unityads() {
    }
}
