/*
 * Puts the player against level 1's worm at x 16.64 and its turtle at x 28.16, and checks the
 * kinds of contact: being hit small, being hit big, stomping, kicking a shell, and the star's and
 * protection's immunity. Buy opens the shop during play, buys items and resumes. Coins are set
 * first so that the purchases go through.
 */
using UnityEngine;
using Xunit;

public class MonsterTests : GameTest
{
    [Fact]
    public void MonstersDieWhenStompedShrinkOrKillThePlayerAndShellsRoll()
    {
        PlayerPrefs.SetInt("Coin", 10);
        Player p = Play(1);
        // A big player hit by the worm turns small and gets a protection, but still dies within
        // the next 1.5 s.
        Buy("mushroom");
        p.transform.position = new Vector3(16.64f, -8f);
        Run("wait 1");
        Assert.True(p.IsSmall);
        Assert.True(p.IsProtecting);
        Assert.True(p.IsLive);
        Run("wait 1.5");
        Assert.False(p.IsLive);
        Run("wait 2");
        Assert.True(PageManager.Instance.GamePage.PopupGameover.gameObject.activeSelf);

        Run("tap Replay", "wait 3");
        MonsterBase worm = MapController.Instance.GetComponentInChildren<MonsterBase>();
        Monster2 shell = MapController.Instance.GetComponentInChildren<Monster2>();
        // Dropping from y -6.8 onto the worm stomps it for 100 points, and the player bounces
        // above the drop height.
        p.transform.position = new Vector3(16.64f, -6.8f);
        Run("wait 0.5");
        Assert.False(worm.IsLive);
        Assert.Equal(100, ManagerController.Instance.Score);
        Assert.True(p.transform.position.y > -6.8f);
        Run("wait 1.5");
        // A stomp turns the turtle into a shell (Cicle) that stays at x 28.16.
        p.transform.position = new Vector3(28.16f, -6.8f);
        Run("wait 0.5");
        Assert.Equal(Monster2State.Cicle, shell.State);
        Assert.Equal(28.16f, shell.transform.position.x, 2);
        // Walking into the shell from the left kicks it (CicleMove) past x 29.5, and the player
        // lives.
        p.transform.position = new Vector3(27.3f, -8f);
        Run("key RightArrow 0.3", "wait 0.2");
        Assert.Equal(Monster2State.CicleMove, shell.State);
        Assert.True(shell.transform.position.x > 29.5f);
        Assert.True(p.IsLive);
    }

    [Fact]
    public void StarAndProtectionAbsorbHitsButTimeOutStillKills()
    {
        // 60 coins cover every item this test buys.
        PlayerPrefs.SetInt("Coin", 60);
        Player p = Play(1);
        ManagerController mc = ManagerController.Instance;
        Buy("mushroom", "star");
        MonsterBase worm = MapController.Instance.GetComponentInChildren<MonsterBase>();
        // With the star on, touching the worm kills it and the player stays big.
        p.transform.position = new Vector3(16.64f, -8f);
        Run("wait 0.3");
        Assert.False(worm.IsLive);
        Assert.False(p.IsSmall);
        Assert.Equal(100, mc.Score);
        // Drops into the pit's fire and on through the bottom of the map.
        p.transform.position = new Vector3(19.52f, -8f);
        Run("wait 2.5");
        Assert.True(p.transform.position.y < -11f);
        Assert.True(p.IsLive);
        Assert.False(p.IsSmall);
        // The countdown still kills a player who has the star.
        mc.CoundDownTime = 1;
        Run("wait 1.1");
        Assert.False(p.IsLive);

        Run("wait 2.5", "tap Replay", "wait 3");
        Buy("mushroom");
        p.transform.position = new Vector3(16.64f, -8f);
        Run("wait 0.5");
        // The worm's hit starts a protection, and the player lives.
        Assert.True(p.IsProtecting);
        Assert.True(p.IsLive);
        // A star eaten during protection ends the protection with it.
        Buy("star");
        // After 10.5 s neither the star nor the protection is on, so the countdown kills again.
        Run("wait 10.5");
        Assert.False(p.IsImmortal || p.IsProtecting);
        mc.CoundDownTime = 1;
        Run("wait 1.1");
        Assert.False(p.IsLive);
    }

    /// <summary>
    /// Opens the shop from play, buys each id in order, then closes it and resumes, since closing
    /// the shop returns to the pause popup. The 0.6 s wait lets play go on.
    /// </summary>
    private void Buy(params string[] ids)
    {
        Run("tap GameShop");
        foreach (string id in ids)
        {
            Run("tap shop " + id);
        }
        Run("tap CloseShop", "tap Resume", "wait 0.6");
    }
}
