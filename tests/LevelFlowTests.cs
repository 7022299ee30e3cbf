/*
 * Plays levels to their end, either by running into the flag or by stomping a boss, and checks the
 * score, the complete popup, stars, unlocks and the NextLevel, Replay and Home buttons. It also
 * covers pause, the in-game shop and the countdown running out. Game is a short way to reach the
 * game page's views. Levels beyond 2 are unlocked with LevelPage.OpenLevel and then reached by
 * paging the level list, 16 levels to a page.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelFlowTests : GameTest
{
    private static GamePage Game => PageManager.Instance.GamePage;

    // Runs into a flag (level 1's by default) from just left of its foot and waits for the complete popup.
    private void Finish(bool jump, float flag = 32f)
    {
        Player.Instance.transform.position = new Vector3(flag - 0.8f, -8f, 0);
        // The 0.2 s wait lets the player land before the optional jump. "wait 0" keeps the no-jump
        // run to the same steps.
        Run("wait 0.2", jump ? "key Space 0.3" : "wait 0", "hold right 1", "wait 4");
    }

    // Drops the player onto a boss level's boss: a stomp.
    private void StompBoss()
    {
        // x 11.52 is where the boss stands, and y -6.2 is above it, so the player falls onto it
        // within the second.
        Player.Instance.transform.position = new Vector3(11.52f, -6.2f, 0);
        Run("wait 1");
    }

    [Fact]
    public void FinishScoresByHeightAndNextPlaysLevels2And3To80()
    {
        Play(1);
        Finish(true);
        ManagerController m = ManagerController.Instance;
        // A grab at the foot of the pole gives 320; a jump grab is higher up.
        Assert.InRange(m.Coin * 1000 + m.Score, 1000, 3000);
        Assert.True(Game.PopupCompleteLevel.gameObject.activeSelf);
        List<LevelInfor> levels = PageManager.Instance.LevelPage.ListLevelInfor;
        // The finish gives level 1 three stars and opens level 2 only.
        Assert.Equal(3, levels[0].Star);
        Assert.True(levels[1].Open);
        Assert.False(levels[2].Open);
        Run("tap NextLevel", "wait 2.5");
        Assert.Equal(2, MapController.Instance.MapIndex);
        Assert.Equal("LEVEL 2", Game.LevelView.text);
        Assert.False(Game.PopupCompleteLevel.gameObject.activeSelf);
        Assert.True(Player.Instance.IsPlaying);
        // Level 2's flag stands at x 10.24, and NextLevel from it starts level 3 with the player
        // at (0.64, -8).
        Finish(false, 10.24f);
        Assert.True(Game.PopupCompleteLevel.gameObject.activeSelf);
        Run("tap NextLevel", "wait 3");
        Assert.Equal("LEVEL 3", Game.LevelView.text);
        Assert.True(Player.Instance.IsPlaying);
        Assert.Equal(0.64f, Player.Instance.transform.position.x, 2);
        Assert.Equal(-8f, Player.Instance.transform.position.y, 2);
        // Level 79, on the last level page, goes on to 80, the last level, which goes to the level page.
        Finish(false, 10.56f);
        // OpenLevel unlocks 79, and four Next taps from the first page reach page 4, which holds
        // levels 65 to 80. The waits let each page change finish, because a tap that follows too
        // closely does nothing.
        PageManager.Instance.LevelPage.OpenLevel(79);
        Run("tap Home", "wait 1", "tap Next", "wait 1", "tap Next", "wait 1", "tap Next", "wait 1", "tap Next", "wait 1");
        Run("tap level 79", "wait 3");
        Finish(false, 10.56f);
        Assert.True(Game.PopupCompleteLevel.gameObject.activeSelf);
        Run("tap NextLevel", "wait 3");
        Assert.Equal("LEVEL 80", Game.LevelView.text);
        // Level 80 is a boss level, and its NextLevel goes back to the level page, as there is no
        // level 81.
        StompBoss();
        Assert.True(Game.PopupCompleteLevel.gameObject.activeSelf);
        Run("tap NextLevel", "wait 1");
        Assert.Same(PageManager.Instance.LevelPage, PageManager.Instance.CurPage);
    }

    [Fact]
    public void CompletePopupReplaysAndGoesHome()
    {
        Play(1);
        Finish(false);
        // A grab at the foot of level 1's pole gives 320 points.
        Assert.Equal(320, ManagerController.Instance.Score);
        Run("tap Replay", "wait 2.5");
        Assert.Equal("LEVEL 1", Game.LevelView.text);
        // Replay resets the clock to 299.
        Assert.Equal("299", Game.TimeView.text);
        Assert.True(Player.Instance.IsPlaying);
        Assert.Equal(0.64f, Player.Instance.transform.position.x, 2);
        Assert.False(Game.PopupCompleteLevel.gameObject.activeSelf);
        Finish(false);
        Run("tap Home", "wait 1");
        Assert.Same(PageManager.Instance.LevelPage, PageManager.Instance.CurPage);
        Assert.False(Player.Instance.gameObject.activeSelf);
        // The saved Score of 640 is 320 from each of the two finishes.
        Assert.Equal(640, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void BossLevelHidesTheFlagAndEndsWithTheBoss()
    {
        Run("tap Play");
        // Level 10 has a boss, so its flag is hidden and the stomp alone gives 100 points and ends
        // the level.
        PageManager.Instance.LevelPage.OpenLevel(10);
        Run("tap level 10", "wait 2.5");
        Assert.False(MapController.Instance.Destination.gameObject.activeSelf);
        Assert.False(Game.PopupCompleteLevel.gameObject.activeSelf);
        StompBoss();
        Assert.Equal(100, ManagerController.Instance.Score);
        Assert.True(Game.PopupCompleteLevel.gameObject.activeSelf);
        Assert.False(Player.Instance.IsPlaying);
        // The clock stops with the kill.
        string time = Game.TimeView.text;
        Run("wait 3");
        Assert.Equal(time, Game.TimeView.text);
        // Index 9 is level 10, which gets three stars, and index 10 is level 11, which opens.
        Assert.Equal(3, PageManager.Instance.LevelPage.ListLevelInfor[9].Star);
        Assert.True(PageManager.Instance.LevelPage.ListLevelInfor[10].Open);
        // Level 20's map carries boss "2", which the second boss prefab plays.
        PageManager.Instance.LevelPage.OpenLevel(20);
        // Level 20 is on the second page (levels 17 to 32), so one Next is needed from Home.
        Run("tap Home", "wait 1", "tap Next", "wait 1", "tap level 20", "wait 2.5");
        Assert.Equal("LEVEL 20", Game.LevelView.text);
        Assert.False(MapController.Instance.Destination.gameObject.activeSelf);
        Boss boss = MapController.Instance.GetComponentInChildren<Boss>();
        Assert.Equal("Boss2", boss.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(11.52f, boss.transform.position.x, 2);
        StompBoss();
        Assert.True(Game.PopupCompleteLevel.gameObject.activeSelf);
        // Level 30's boss "3" is the third boss prefab.
        PageManager.Instance.LevelPage.OpenLevel(30);
        // No Next this time: the level page is still on the second page from the level 20 visit,
        // and level 30 is on it too.
        Run("tap Home", "wait 1", "tap level 30", "wait 2.5");
        Assert.Equal("Boss3", MapController.Instance.GetComponentInChildren<Boss>().GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void PauseFreezesTimeAndTheShopReturnsToPause()
    {
        Player p = Play(1);
        Run("tap Pause");
        string time = Game.TimeView.text;
        Vector3 at = p.transform.position;
        Run("wait 2");
        // While paused, the clock text and the player's position stay the same through the 2 s
        // wait.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.PopupPause.gameObject.activeSelf);
        Assert.Equal(time, Game.TimeView.text);
        Assert.Equal(at, p.transform.position);
        Run("tap Resume", "wait 1.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.PopupPause.gameObject.activeSelf);
        Assert.True(Game.TopBar.activeSelf && PageManager.Instance.Control.activeSelf);
        Assert.NotEqual(time, Game.TimeView.text);
        // The shop opens from play with time stopped, and closing it leaves the pause popup up
        // with time still stopped, so Resume is still needed.
        Run("tap GameShop", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(PageManager.Instance.Shop.gameObject.activeSelf);
        Run("tap CloseShop", "wait 1");
        Assert.False(PageManager.Instance.Shop.gameObject.activeSelf);
        Assert.True(Game.PopupPause.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TimeOutKillsThePlayerAndEndsTheGame()
    {
        Player p = Play(1);
        // With the countdown set to 2 s, the 2.1 s wait runs it out; the clock then reads 0 and
        // the player dies.
        ManagerController.Instance.CoundDownTime = 2;
        Run("wait 2.1", "show");
        Assert.False(p.IsLive);
        Assert.Equal("0", Game.TimeView.text);
        Assert.True(Logged("notification: Time out!!!"));
        Run("wait 3");
        // The game-over popup appears within 3 s of the death.
        Assert.True(Game.PopupGameover.gameObject.activeSelf);
        // Neither pause nor the shop opens once the game is over.
        Run("tap Pause", "tap GameShop", "wait 1");
        Assert.False(Game.PopupPause.gameObject.activeSelf);
        Assert.False(PageManager.Instance.Shop.gameObject.activeSelf);
    }
}
