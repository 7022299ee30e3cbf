/*
 * Follows the player through the bonus areas: the level 1 pipe to the underground, the level 2
 * pipe to the sea, and the balloon to the clouds. Each trip sets the player's position by hand,
 * sends input, waits for the transition, and then checks where the player ends up with At, the
 * area object that is shown, and the looping music with Plays.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusTests : GameTest
{
    /// <summary>
    /// Asserts the player is within 0.1 of x and within 0.35 of y.
    /// </summary>
    private static void At(float x, float y)
    {
        Vector3 p = Player.Instance.transform.position;
        Assert.InRange(p.x, x - 0.1f, x + 0.1f);
        Assert.InRange(p.y, y - 0.35f, y + 0.35f);
    }

    /// <summary>
    /// True when a looping, playing source on the SoundController has this clip, which is how the
    /// music of an area is recognised.
    /// </summary>
    private static bool Plays(AudioClip clip)
    {
        return SoundController.Instance.GetComponents<AudioSource>().Any(a => a.loop && a.isPlaying && a.clip == clip);
    }

    [Fact]
    public void PipeLeadsToTheUndergroundAndItsExitBackToSpawn()
    {
        Player p = Play(1);
        // Down off a pipe does nothing.
        Run("tap Down", "wait 0.5");
        At(0.64f, -8f);
        // Placing the player on top of the pipe at y -7.36 and waiting 0.2 s lets the player
        // settle there before Down.
        p.transform.position = new Vector3(21.76f, -7.36f, 0);
        Run("wait 0.2", "tap Down", "wait 1.5");
        At(34.56f, -7.68f);
        Assert.True(MapController.Instance.UnderObj.activeSelf);
        Assert.False(p.IsThrought);
        // Walking right underground reaches the exit pipe, whose Down leads back up to x 23.04.
        // The trip leaves one coin.
        Run("hold right 0.5", "tap Down", "wait 2.5");
        At(23.04f, -8f);
        Assert.False(MapController.Instance.UnderObj.activeSelf);
        Assert.False(p.IsThrought);
        Assert.Equal(1, ManagerController.Instance.Coin);
    }

    [Fact]
    public void Level2BonusIsUnderWater()
    {
        Run("tap Play");
        // OpenLevel unlocks level 2 so that its item can be tapped.
        PageManager.Instance.LevelPage.OpenLevel(2);
        Run("tap level 2", "wait 2.5");
        Player p = Player.Instance;
        p.transform.position = new Vector3(6.4f, -7.36f, 0);
        Run("wait 0.2", "tap Down", "wait 1.5");
        // Level 2's pipe leads into the water at about (12.8, -4.2) and sets IsWater.
        At(12.8f, -4.2f);
        Assert.True(p.IsWater);
        Assert.True(MapController.Instance.SeaObj.activeSelf);
        Assert.True(Plays(SoundController.Instance.WaterBonus));
        p.transform.position = new Vector3(14.72f, -7.6f, 0);
        Run("wait 0.2", "tap Down", "wait 2.5");
        At(8.32f, -8f);
        Assert.False(p.IsWater);
        Assert.False(MapController.Instance.SeaObj.activeSelf);
        Assert.True(Plays(SoundController.Instance.GameBgClip));
    }

    [Fact]
    public void BalloonCarriesThePlayerToTheCloudsAndBack()
    {
        Player p = Play(1);
        p.transform.position = new Vector3(12.8f, -8f, 0);
        // Jumping under the block at x 12.8 releases the balloon into Others.
        Run("wait 0.2", "key Space 0.3", "wait 1");
        Transform balloon = MapController.Instance.Others.Find("Baloon(Clone)");
        // Moving the player into the balloon starts the ride, which ends 2.5 s later at the
        // clouds.
        p.transform.position = balloon.position;
        At(12.8f, -5.4f);
        Run("wait 2.5");
        At(34.56f, -2.7f);
        Assert.True(Plays(SoundController.Instance.CloudBonus));
        Run("hold right 1", "wait 1.5");
        // Walking right off the clouds brings the player back down to x 24.32 on the ground, with
        // the level music again.
        At(24.32f, -8f);
        Assert.False(p.IsThrought);
        Assert.True(Plays(SoundController.Instance.GameBgClip));
    }
}
