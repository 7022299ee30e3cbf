/*
 * Covers the home and level pages. On the home page: the store buttons, the settings popup and its
 * volume sliders. On the level page: which levels are open, paging by 16 levels to a page, and the
 * best stars each level item shows. A fresh data folder means each test starts with only level 1
 * open.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PagesTests : GameTest
{
    [Fact]
    public void HomePage()
    {
        // More and Rate open the same store page, so that line is logged twice.
        Run("tap More", "tap Rate");
        Assert.Equal(2, Log.Count(l => l == "OpenURL https://play.google.com/store/apps/details?id=com.example.platformgame"));
        GameObject popup = PageManager.Instance.HomePage.PopupSetting;
        Run("tap Setting", "wait 0.3", "slider sound 0.25", "slider music 0.5");
        Assert.True(popup.activeSelf);
        // The settings popup is still active 0.1 s after CloseSetting and gone once 0.3 s more has
        // passed.
        Run("tap CloseSetting", "wait 0.1");
        Assert.True(popup.activeSelf);
        Run("wait 0.3", "tap Play");
        Assert.False(popup.activeSelf);
        AudioSource[] sources = SoundController.Instance.GetComponents<AudioSource>();
        // The music slider's 0.5 reaches a source, and the sound slider's 0.25 reaches the click
        // sound's source.
        Assert.Contains(sources, s => s.volume == 0.5f);
        Assert.Contains(sources, s => s.volume == 0.25f && s.clip == SoundController.Instance.Click);
        Assert.Equal(PageManager.Instance.LevelPage, PageManager.Instance.CurPage);
        Assert.True(PageManager.Instance.LevelPage.gameObject.activeSelf);
        Assert.False(PageManager.Instance.HomePage.gameObject.activeSelf);
    }

    [Fact]
    public void LevelPage()
    {
        LevelPage page = PageManager.Instance.LevelPage;
        Run("tap Play");
        Assert.Equal(80, page.ListLevelInfor.Count);
        Assert.Single(page.ListLevelInfor, l => l.Open);
        Assert.True(page.ListLevelInfor[0].Open);
        // Level 2 is still locked, so tapping it leaves the level page as it is.
        Run("tap level 2", "wait 1.5");
        Assert.Equal(page, PageManager.Instance.CurPage);
        // Previous on the first page stays at 0, and Next right after it is dropped, so the index
        // is unchanged.
        Run("tap Previous", "tap Next");
        Assert.Equal(0, page.PageIndex);
        // After the wait only the first Next counts, giving page 1, whose first item is level 17
        // (16 levels to a page).
        Run("wait 0.5", "tap Next", "tap Next");
        Assert.Equal(1, page.PageIndex);
        Assert.Equal(17, page.Items[0].Level);
        for (int i = 0; i < 4; i++)
        {
            Run("wait 0.5", "tap Next");
        }
        // Four more Next taps from page 1 stop at page 4, the last of the five pages, whose 16th
        // item is level 80.
        Assert.Equal(4, page.PageIndex);
        Assert.Equal(80, page.Items[15].Level);
        // Five Previous taps from page 4 stop at 0.
        for (int i = 0; i < 5; i++)
        {
            Run("wait 0.5", "tap Previous");
        }
        Assert.Equal(0, page.PageIndex);
        Run("tap level 1", "wait 2.5");
        Assert.Equal(PageManager.Instance.GamePage, PageManager.Instance.CurPage);
        Assert.Equal(1, MapController.Instance.MapIndex);
    }

    [Fact]
    public void LevelPageKeepsBestStarsAndShowsThem()
    {
        LevelPage page = PageManager.Instance.LevelPage;
        // Each pair is a level and its stars. Level 1 gets 3 and then 1, and keeps its best, 3.
        foreach (int[] levelStar in new[] { new[] { 1, 3 }, new[] { 1, 1 }, new[] { 2, 2 }, new[] { 3, 1 }, new[] { 80, 2 } })
        {
            MapController.Instance.MapIndex = levelStar[0];
            page.LevelComplete(levelStar[1]);
        }
        // Level 4 was opened by level 3's finish but has no stars.
        Assert.Equal(new[] { 3, 2, 1, 0 }, page.ListLevelInfor.Take(4).Select(l => l.Star));
        Assert.Equal(80, page.ListLevelInfor.Count);
        Assert.Equal(2, page.ListLevelInfor[79].Star);
        Run("tap Play");
        for (int k = 0; k < 5; k++)
        {
            LevelItem item = page.Items[k];
            // Played levels use background 0, and the next two items use 1 and 2. The star sprite
            // is StarSprite[stars - 1], for example 3 stars for level 1 gives StarSprite[2].
            Assert.Equal(page.BgSprites[k < 3 ? 0 : k - 2], item.ImgBg.sprite);
            Assert.Equal(k < 3 ? page.StarSprite[2 - k] : null, item.ImgStar.sprite);
            Assert.Equal(k < 3, item.ImgStar.gameObject.activeSelf);
            // Only the first four, open levels show their number.
            Assert.Equal(k < 4, item.TxtLevel.enabled);
        }
        Run("tap Next", "wait 0.5", "tap Next");
        // Two Next taps with a wait between them reach page 2, levels 33 to 48.
        Assert.Equal(Enumerable.Range(33, 16), page.Items.Select(i => i.Level));
    }
}
