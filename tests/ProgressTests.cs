/*
 * Tests for score, coins and saved progress. Each check reads both the ManagerController values
 * and the PlayerPrefs keys they are saved under. StompWorm puts the player 1.5 units above level
 * 1's worm and waits for the fall, which gives one known scoring event. Start restarts the game,
 * so assertions after it show only what was kept in saved data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    // Drops the player onto level 1's worm (a stomp scores 100).
    private void StompWorm()
    {
        MonsterBase worm = Object.FindObjectsOfType<MonsterBase>().First(m => m.name == "worm");
        Player.Instance.transform.position = worm.transform.position + Vector3.up * 1.5f;
        Run("wait 0.5");
    }

    [Fact]
    public void ScoreTurnsIntoCoinsWithAMessage()
    {
        PlayerPrefs.SetInt("Score", 2250);
        Play(1);
        StompWorm();
        ManagerController manager = ManagerController.Instance;
        // The saved score of 2250 plus the 100-point stomp gives 2350. Two coins are taken and 350
        // remains, which matches converting each 1000 points into one coin.
        Assert.Equal(new[] { 350, 2 }, new[] { manager.Score, manager.Coin });
        Assert.Equal(new[] { "350", "2" }, new[] { PageManager.Instance.GamePage.ScoreView.text, PageManager.Instance.GamePage.CoinView.text });
        Assert.Equal(new[] { 350, 2 }, new[] { PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("Coin") });
        Transform message = NotificationManager.Instance.transform.GetChild(0);
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("2 coin from score", message.GetComponent<NotificationItem>().TxtMessage.text);
        // The coin message must hide within the 1.6 second wait.
        Run("wait 1.6");
        Assert.False(message.gameObject.activeSelf);
    }

    [Fact]
    public void ManagerControllerRules()
    {
        // The ads flag is saved before Start, so the banner must stay hidden from the first frame.
        PlayerPrefs.SetInt("is_remove_ads", 1);
        Start();
        Run("wait 0.1");
        Assert.False(OfflineAds.Instance.Banner.activeSelf);
        Play(1);
        StompWorm();
        Assert.Equal(new[] { 100, 0 }, new[] { ManagerController.Instance.Score, ManagerController.Instance.Coin });
        // A 100 score is below one coin's worth, so no conversion message may be logged.
        Assert.False(Logged("coin from score"));
        Run("tap Pause", "wait 0.3");
        Assert.False(OfflineAds.Instance.GetFull().gameObject.activeSelf);
        Assert.False(OfflineAds.Instance.Banner.activeSelf);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Player player = Play(1);
        Run("key RightArrow 0.5");
        // Moves the player near the destination at x 32, so holding right reaches it and finishes
        // the level.
        player.transform.position = new Vector3(31.4f, -8f, 0);
        Run("hold right 1", "wait 1");
        int score = PlayerPrefs.GetInt("Score");
        Assert.True(score > 0);
        Start();
        // After a restart, the coins, level 1's three stars and the unlocked level 2 all come back
        // from saved data.
        Assert.Equal(2, ManagerController.Instance.Coin);
        LevelPage page = PageManager.Instance.LevelPage;
        Assert.Equal(3, page.ListLevelInfor[0].Star);
        Assert.True(page.ListLevelInfor[1].Open);
        Play(2);
        Assert.Equal(2, MapController.Instance.MapIndex);
        Assert.Equal(score, ManagerController.Instance.Score);
        // The menu command clears saved data, so the next restart shows zero coins and a zero
        // score.
        Run("menu DeleteAllPlayerPref");
        Start();
        Assert.Equal(0, ManagerController.Instance.Coin);
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
    }
}
