/*
 * End-to-end tests that drive level 1 through scripted input steps passed to Run, then check UI
 * text, the map's hierarchy, positions and player state. Play(n) enters level n and returns the
 * player. Near compares a component's world position to expected coordinates. Every assertion
 * depends on elapsed game time, because the waits set how far the clock, the jumps and the
 * movement have progressed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void PlayingLevelOneBuildsItsLayersStartsTheClockAndPlacesThePlayer()
    {
        // The label and clock are read after a 1.2 second wait. The clock must show 300, and one
        // more 1.5 second wait must lower it by exactly one.
        Run("tap Play", "tap level 1", "wait 1.2");
        GamePage game = PageManager.Instance.GamePage;
        Assert.Equal("LEVEL 1", game.LevelView.text);
        Assert.Equal("300", game.TimeView.text);
        Run("wait 1.5");
        Assert.Equal("299", game.TimeView.text);
        MapController map = MapController.Instance;
        // Assert.Equal compares the sequences element by element, so the map's top-level children
        // must keep this exact order and these child counts. Any change to the level layout breaks
        // this list.
        Assert.Equal(new[]
        {
            "layer1 (143 childs)", "layer2 (4 childs)", "physics (10 childs)", "trap (1 childs)", "coins (4 childs)",
            "bonus_blocks (4 childs)", "hidden_blocks (1 childs)", "destroyable_blocks (2 childs)",
            "stand_destroy_blocks (1 childs)", "platform_horizontal (1 childs)", "platform_vertical (1 childs)",
            "platform_motor (1 childs)", "enemies (2 childs)", "trampoline (1 childs)", "enemies_obstacles (1 childs)",
            "hidden_bonus_level (7 childs)", "Others"
        }, map.transform.Cast<Transform>().Select(t => t.name));
        BonusBlock[] bonus = map.GetComponentsInChildren<BonusBlock>();
        // Bonus blocks come back in hierarchy order, so index 3 below is the block named baloon.
        Assert.Equal(new[] { "coin", "mush", "star", "baloon" }, bonus.Select(b => b.name));
        Near(12.80f, -6.40f, bonus[3]);
        Near(16.64f, -7.68f, map.GetComponentsInChildren<MonsterBase>().Single(m => m.name == "worm"));
        Near(14.08f, -7.68f, map.CheckPoint.transform);
        Near(32.00f, -8.32f, map.Destination);
        Assert.True(map.Destination.gameObject.activeSelf);
        // The player spawns grounded at y -8, the same height that later landings are checked
        // against.
        Near(0.64f, -8f, Player.Instance);
        Assert.True(Player.Instance.IsGrounded);
    }

    [Fact]
    public void ControlsRunJumpAndLandWithKeysAndOnScreenButtons()
    {
        Player p = Play(1);
        // The on-screen jump, and a second tap in the air for the double jump.
        Run("tap Jump", "wait 0.3");
        Assert.False(p.IsGrounded);
        float y = p.transform.position.y;
        Assert.True(y > -7.5f);
        // The second tap is made while airborne, and it must lift the player above the height
        // reached after the first tap.
        Run("tap Jump", "wait 0.2");
        Assert.True(p.transform.position.y > y);
        Run("wait 2");
        Assert.True(p.IsGrounded);
        Run("key RightArrow 0.5");
        // From the spawn at x 0.64, half a second on the right arrow must end between x 3 and 3.3,
        // which is about 2.36 to 2.66 units of travel.
        Assert.InRange(p.transform.position.x, 3f, 3.3f);
        Run("key Space 0.3");
        Assert.False(p.IsGrounded);
        Assert.True(p.transform.position.y > -7f);
        Run("wait 1.5");
        Assert.True(p.IsGrounded);
        Assert.Equal(-8f, p.transform.position.y, 2);
        float x = p.transform.position.x;
        Run("hold right 0.4");
        // Holding right for 0.4 seconds must cover about 2 units, roughly 5 units per second.
        // Holding left for 0.1 seconds then covers about 0.5, which is the same speed.
        Assert.InRange(p.transform.position.x - x, 1.9f, 2.1f);
        x = p.transform.position.x;
        Run("hold left 0.1");
        Assert.InRange(x - p.transform.position.x, 0.4f, 0.6f);
    }

    [Fact]
    public void CheckpointLetsADeadPlayerContinueByVideoOrEndTheGame()
    {
        Player p = Play(1);
        GamePage game = PageManager.Instance.GamePage;
        // After 150 seconds the 300 clock reads 150, and a continue must keep that value.
        Run("wait 150");
        // Walks through the checkpoint into the worm.
        p.transform.position = new Vector3(13.5f, -8f);
        Run("key RightArrow 0.6", "show");
        Assert.True(Logged("notification: Saved Point"));
        Assert.False(p.IsLive);
        Assert.True(game.ContinuePopup.gameObject.activeSelf);
        Run("wait 1", "tap Video");
        Assert.True(p.IsLive);
        // A video continue revives the player at the checkpoint rather than at the level start.
        Near(14.08f, -7.68f, p);
        Assert.Equal(150, ManagerController.Instance.CoundDownTime);
        Assert.False(game.ContinuePopup.gameObject.activeSelf);
        Run("wait 2.5", "key RightArrow 0.6");
        // A second death offers the continue popup again, and closing it must lead to game over.
        Assert.True(game.ContinuePopup.gameObject.activeSelf);
        Run("tap CloseContinue", "wait 1");
        Assert.False(game.ContinuePopup.gameObject.activeSelf);
        Assert.True(game.PopupGameover.gameObject.activeSelf);
    }

    /// <summary>
    /// Compares x and y each to two decimal places and ignores z.
    /// </summary>
    private static void Near(float x, float y, Component c)
    {
        Assert.Equal(x, c.transform.position.x, 2);
        Assert.Equal(y, c.transform.position.y, 2);
    }
}
