/*
 * Drives level 1's blocks by standing the player under a block's x and jumping, then reads coins,
 * score and sprites from ManagerController and the block renderers. At finds a block of a given
 * type by its world x, and Hit does the jump. Coins are set in PlayerPrefs before Play, so the
 * counts can be traced from a known start, and shop purchases turn the player big.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockTests : GameTest
{
    [Fact]
    public void BlocksGiveCoinsBreakUnderABigPlayerAndRevealHiddenOnes()
    {
        // Starting at 40 coins makes the bonus and hidden blocks' single coins read as 41 and then
        // 42.
        PlayerPrefs.SetInt("Coin", 40);
        Play(1);
        ManagerController mc = ManagerController.Instance;
        TileSprite tiles = mc.TileSprite;
        SpriteRenderer bonus = At<BonusBlock>(3.84f);
        SpriteRenderer hidden = At<HiddenBlock>(7.68f);
        SpriteRenderer brick = At<DestroyBlock>(10.24f);
        // The hidden block has no sprite until it is hit.
        Assert.Null(hidden.sprite);
        Hit(3.84f);
        Assert.Equal(41, mc.Coin);
        Assert.Equal(tiles.BonusUnActiveTile, bonus.sprite);
        // A bonus block that has been used gives nothing on a second hit.
        Hit(3.84f);
        Assert.Equal(41, mc.Coin);
        Hit(7.68f);
        Assert.Equal(42, mc.Coin);
        Assert.Equal(tiles.HiddenShowTile, hidden.sprite);
        // A small player only bumps the brick, which stays in place at y -6.40.
        Hit(10.24f);
        Assert.True(brick.gameObject.activeInHierarchy);
        Assert.Equal(-6.40f, brick.transform.position.y, 2);
        // The mushroom makes the player big and show_hidden_blocks is bought for the replay below;
        // Resume and the wait let play go on before the next hit.
        Run("tap GameShop", "tap shop mushroom", "tap shop show_hidden_blocks", "tap CloseShop", "tap Resume", "wait 0.6");
        Hit(10.24f);
        Assert.False(brick.gameObject.activeInHierarchy);
        // Breaking the brick with the big player gives 5 points.
        Assert.Equal(5, mc.Score);
        Run("tap Pause", "tap Replay", "wait 3");
        hidden = At<HiddenBlock>(7.68f);
        // After a replay, the bought show_hidden_blocks draws each hidden block with its shown
        // tile at half alpha before it is hit.
        Assert.Equal(tiles.HiddenShowTile, hidden.sprite);
        Assert.Equal(0.5f, hidden.color.a);
    }

    [Fact]
    public void ItemsGrowArmAndGuardThePlayerForFiveHundredEach()
    {
        // Ten coins cover the one shop mushroom bought after the replay.
        PlayerPrefs.SetInt("Coin", 10);
        Player p = Play(1);
        ManagerController mc = ManagerController.Instance;
        // The mushroom rises out of the block and slides right, where the player catches it.
        Hit(5.12f);
        Run("key RightArrow 1");
        Assert.False(p.IsSmall);
        Assert.Equal(500, mc.Score);
        // Without the flower the on-screen attack button fires nothing.
        MonsterBase worm = MapController.Instance.GetComponentInChildren<MonsterBase>();
        p.transform.position = new Vector3(14.5f, -8f);
        Run("hold attack 0.2", "wait 0.3");
        Assert.True(worm.IsLive);
        Assert.Equal(500, mc.Score);
        Run("tap Pause", "tap Replay", "wait 3", "tap GameShop", "tap shop mushroom", "tap CloseShop", "tap Resume", "wait 0.6");
        // The replay drops what the first run gained, so the flower has to be taken again.
        Assert.False(p.CanAttack);
        // A big player gets the flower from the same block; the 1000 score turns into a coin.
        Hit(5.12f);
        Assert.True(p.CanAttack);
        Assert.Equal(0, mc.Score);
        Assert.Equal(1, mc.Coin);
        // The block at 6.40 gives the star, which adds 500 points and makes the player immortal.
        Hit(6.40f);
        Assert.True(p.IsImmortal);
        Assert.Equal(500, mc.Score);
        worm = MapController.Instance.GetComponentInChildren<MonsterBase>();
        p.transform.position = new Vector3(14.5f, -8f);
        // Left Control fires a bullet; killing the worm with it adds 100 points, from 500 to 600.
        Run("key LeftControl 0.1", "wait 0.5");
        Assert.False(worm.IsLive);
        Assert.Equal(600, mc.Score);
        // The on-screen attack button shoots the turtle as it is pressed.
        MonsterBase turtle = MapController.Instance.GetComponentInChildren<Monster2>();
        p.transform.position = turtle.transform.position + new Vector3(-2f, -0.32f);
        Run("hold attack 0.2", "wait 0.3");
        Assert.False(turtle.IsLive);
        Assert.Equal(700, mc.Score);
        // Immortality from the star is still on after 7 more seconds and off after 2 more.
        Run("wait 7");
        Assert.True(p.IsImmortal);
        Run("wait 2");
        Assert.False(p.IsImmortal);
        // A bullet that hits a monster beside a wall bursts once.
        Run("tap Pause", "tap Replay", "wait 3");
        worm = MapController.Instance.GetComponentInChildren<MonsterBase>();
        worm.transform.position = new Vector3(22.4f, -7.7f);
        // The worm is placed next to a wall at x 22.4, and the bullet starts 0.25 to its left, so
        // it hits within 0.05 s.
        MapController.Instance.CreatePlayerBullet(new Vector3(22.15f, -7.7f), true);
        Run("wait 0.05");
        Assert.False(worm.IsLive);
        // Exactly one BulletExplosion object may be left under Others.
        Assert.Single(MapController.Instance.Others.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("BulletExplosion"));
    }

    /// <summary>
    /// Stands the player under the block at x on the ground (y -8), holds Space for 0.4 s, then
    /// waits 0.6 s for the landing.
    /// </summary>
    private void Hit(float x)
    {
        Player.Instance.transform.position = new Vector3(x, -8f);
        Run("key Space 0.4", "wait 0.6");
    }

    /// <summary>
    /// Single throws unless exactly one block of type T lies within 0.1 of x, so a wrong x fails
    /// the test at once.
    /// </summary>
    private static SpriteRenderer At<T>(float x) where T : Block
    {
        return MapController.Instance.GetComponentsInChildren<T>().Single(b => System.Math.Abs(b.transform.position.x - x) < 0.1f)
            .GetComponent<SpriteRenderer>();
    }
}
