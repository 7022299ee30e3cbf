/*
 * Checks the ad layer that shows without a network: the banner and background on the home page,
 * the full-screen ad that pause brings up, the more-games list, and the buttons on the test
 * device's scene. Each test takes what it shows from ManagerAds and asserts on the URLs it opens,
 * which the host's log records.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    [Fact]
    public void OfflineAdsStandInForAdMob()
    {
        OfflineAds ads = OfflineAds.Instance;
        Run("wait 0.1");
        Assert.True(ads.Banner.activeSelf && ads.Background.activeSelf);
        // Pausing a level brings up the full ad within the 0.3 s wait that follows.
        Play(1);
        Run("tap Pause", "wait 0.3");
        OffineFull full = ads.GetFull();
        Assert.True(full.gameObject.activeSelf);
        // The full ad must match exactly one entry of ManagerAds.Mores by name, and it carries
        // that entry's link.
        MoreGameInfor game = ManagerAds.Instance.Mores.Single(m => m.GameName == full.TextGameName.text);
        Assert.Equal(game.GameLink, full.GameLink);
        bool closed = false;
        ManagerAds.ResetTimeScaleWhenAdsClose(() => closed = true);
        Run("tap Install", "tap CloseAd");
        Assert.True(Logged("OpenURL " + game.GameLink));
        // Closing does not hide the ad at once: it is still active straight after CloseAd and gone
        // 0.3 s later, when the callback given to ResetTimeScaleWhenAdsClose has also run.
        Assert.True(full.gameObject.activeSelf);
        Run("wait 0.3");
        Assert.False(full.gameObject.activeSelf);
        Assert.True(closed);

        ManagerAds.Instance.ShowMoregamne();
        MoreGameItem[] items = MoreGame.Instance.Moregames;
        Assert.True(items.All(i => i.enabled));
        // The first two more-games items must show different games, and tapping item 1 opens that
        // item's own link.
        Assert.NotEqual(items[0].Infor.GameName, items[1].Infor.GameName);
        Run("tap moregame 1");
        Assert.True(Logged("OpenURL " + items[1].Infor.GameLink));
    }

    [Fact]
    public void TestApiButtonsReachManagerAds()
    {
        // A restart with testDevice set lands on the "Test" scene, whose on-screen buttons the
        // "gui" commands press.
        Start(testDevice: true);
        Assert.Equal("Test", Scenes.Current);
        OfflineAds ads = OfflineAds.Instance;
        Run("gui Show Banner Admob");
        Assert.True(ads.Banner.activeSelf && ManagerAds.Instance.IsShowBanner);
        Run("gui Hide Banner Admob");
        Assert.False(ads.Banner.activeSelf || ManagerAds.Instance.IsShowBanner);
        Run("gui Show Popup");
        Assert.True(ads.GetFull().gameObject.activeSelf);
        Log.Clear();
        // The log is cleared first, so each of the two video buttons must add exactly one watched
        // line.
        Run("gui Show Video Admob", "gui Show Unity Ads");
        Assert.Equal(2, Log.Count(l => l == "UnityAds: ShowVideo - watched"));
        Run("gui Show Moregame");
        Assert.True(MoreGame.Instance.Moregames.All(m => m.enabled));
        Run("gui Hide Moregame");
        Assert.DoesNotContain(MoreGame.Instance.Moregames, m => m.enabled);
    }

    [Fact]
    public void ApiLinkIsReadFromKeyValueLines()
    {
        Assert.Equal("http://127.0.0.1:47811/api", ManagerAds.Instance.UrlAPI);
        Application.platform = RuntimePlatform.IPhonePlayer;
        // GetAPILink gives the same URL as UrlAPI on an iPhone player and an empty string on a
        // Linux player.
        Assert.Equal("http://127.0.0.1:47811/api", ManagerAds.Instance.GetAPILink());
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal("", ManagerAds.Instance.GetAPILink());
    }
}
