/*
 * Drives the ad script with taps in the Main scene and judges each result only by the lines it
 * writes to the captured console log: banners at six places, interstitials and rewarded videos,
 * and what happens once an ad id is emptied.
 */
using System.Linq;
using Xunit;

public class AdsTests : World {
    /// <summary>
    /// Splitting by the text gives one more piece than there are non-overlapping occurrences, e.g.
    /// "x; x" split on "x" gives three pieces, so two.
    /// </summary>
    int Count(string text) => log.ToString().Split(text).Length - 1;
    /// <summary>
    /// Throws if no line has that start; Trim drops the carriage return that a Windows line ending
    /// leaves after the split on '\n'.
    /// </summary>
    string Last(string start) => log.ToString().Split('\n').Last(line => line.StartsWith(start)).Trim();

    [Fact]
    public void BannersShowAtEachPlaceTakeTheShowingOnesPlaceAndGoOff() {
        string[] places = { "TopLeft", "Top", "TopRight", "Bottom", "BottomLeft", "BottomRight" };
        string[] taps = { "ShowBannerTL", "ShowBannerTC", "ShowBannerTR", "ShowBannerBC", "ShowBannerBT", "ShowBannerBR" };
        Example.Start("Main", 0, 0);
        for (int i = 0; i < 12; i++) {
            // The second six taps all use the Banner button and must still come out at places i %
            // 6 in order, e.g. the seventh at TopLeft.
            Play("tap " + (i < 6 ? taps[i] : "Banner"));
            Assert.EndsWith(" at " + places[i % 6], Last("Ad shows banner"));
        }
        Assert.Equal((11, 12), (Count("Ad hides banner"), Count("BannerViewHandleOnAdLoaded() was fired")));
        Play("tap Hide", "tap ShowBannerTL", "tap Destroybanner");
        Assert.Equal((12, "Ad destroys banner at TopLeft"), (Count("Ad hides banner"), Last("Ad destroys")));
    }

    [Fact]
    public void AnInterstitialShowsWhenLoadedAndClosingItRequestsTheNext() {
        Example.Start("Main", 0, 0);
        Play("tap ShowIntertestial", "tap ShowAdmob");
        // With the id emptied, the failure of the request made after the last close must be the
        // log's final line.
        AdmobScript.instance.admobAndroidIntertestialID = "";
        Play("tap Intertestial", "tap ShowIntertestial");
        Assert.Equal((3, 3), (Count("Ad shows interstitial"), Count("IntertstitialAdHandleOnAdClosed was fired")));
        Assert.EndsWith("Interstitial Failed to load: No ad unit id", log.ToString().Trim());
    }

    [Fact]
    public void ARewardedVideoRewardsAndWhenNoneIsLoadedItRequestsAgain() {
        Example.Start("Main", 0, 0);
        Play("wait 0.1", "tap ShowVideoAdmob");
        Assert.Contains("User rewarded with: 100 coins", log.ToString());
        Play("tap Video");
        Assert.Equal((1, 1), (Count("Ad shows rewarded video"), Count("can't Show Rewded Video")));
        Play("tap Video");
        Assert.Equal(2, Count("Ad shows rewarded video"));
        AdmobScript.instance.admobAndroidRewadedAdID = "";
        log.GetStringBuilder().Clear();
        Play("tap Video", "tap Video");
        Assert.Equal((0, 2), (Count("Ad shows"), Count("can't Show Rewded Video")));
        Assert.Contains("AdmobScript Was Fires", log.ToString());
    }
}
