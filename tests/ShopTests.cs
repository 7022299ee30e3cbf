/*
 * Shop tests for coin-priced items bought from the level menu or during a level, and for store
 * items that go through billing. Banner and Note read the first notification item and its text
 * from the first NotificationManager found. Prices follow from the coin changes: a mushroom takes
 * 25 down to 15, so it costs 10, and a flower takes 15 down to 0, so it costs 15.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    private static Transform Banner()
    {
        return Object.FindObjectsOfType<NotificationManager>()[0].transform.GetChild(0);
    }

    private static string Note()
    {
        return Banner().GetChild(0).GetComponent<Text>().text;
    }

    [Fact]
    public void ShopSellsCoinItemsAndRefusesWhatItCannot()
    {
        // Level 1 is played once first: the player's first Start undoes a carried power-up.
        Play(1);
        Run("tap Pause", "tap Home", "wait 1");
        ManagerController.Instance.AddCoin(25);
        Run("tap LevelShop", "wait 1", "tap shop mushroom");
        Assert.Equal(15, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("mushroom"));
        // A message shown as the last one starts to hide gets its own full second.
        Run("wait 1", "tap shop mushroom", "wait 0.7");
        Assert.Equal("You have one Mushroom", Note());
        Assert.True(Banner().gameObject.activeSelf);
        // The star is refused at 15 coins, and the refusal leaves both the balance and the shop's
        // coin label unchanged.
        Run("tap shop star");
        Assert.Equal("Not enough coin!", Note());
        Assert.Equal(15, ManagerController.Instance.Coin);
        Assert.Equal("COINS: 15", PageManager.Instance.Shop.TextCoin.text);
        Run("tap CloseShop", "tap level 1", "wait 2.5");
        // Starting level 1 uses up the saved mushroom, so the player starts large and the count
        // drops to zero.
        Assert.False(Player.Instance.IsSmall);
        Assert.Equal(0, PlayerPrefs.GetInt("mushroom"));
    }

    [Fact]
    public void PurchaseInALevelAppliesAtOnce()
    {
        Player p = Play(1);
        ManagerController.Instance.AddCoin(15);
        Run("tap GameShop", "wait 1", "tap shop flower");
        Assert.True(p.CanAttack && !p.IsSmall);
        // A flower bought during a level goes straight onto the player, so none is stored for
        // later.
        Assert.Equal(0, PlayerPrefs.GetInt("flower"));
        Assert.Equal(0, ManagerController.Instance.Coin);
    }

    [Fact]
    public void StoreItemsAreRefusedByBilling()
    {
        Run("tap Play", "tap LevelShop", "wait 1", "tap shop remove_ads", "tap RemoveAds");
        // Tapping the shop entry and then the RemoveAds button makes two purchase attempts, each
        // logged as unpaid. Nothing is granted.
        Assert.Equal(2, Log.Count(l => l.Contains("purchase of remove_ads was not paid")));
        Assert.Equal(0, PlayerPrefs.GetInt("is_remove_ads"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.True(ManagerController.CheckCanShowAds());
    }
}
