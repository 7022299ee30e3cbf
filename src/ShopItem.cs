/*
 * A single shop entry that the player clicks to buy. Ownership is kept in PlayerPrefs under two
 * keys. The key "is_" + ProductID set to 1 marks a permanent purchase and removes the entry. The
 * key equal to ProductID set to 1 marks a bought power-up that has not been used yet. Coin items
 * are paid from ManagerController's coin total and applied to the player at once where possible.
 * Every other type is passed to IAPPlugin by its product ID.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms.GameCenter;

public class ShopItem : MonoBehaviour, IPointerClickHandler
{
    public string ProductID;

    public string ProductName;

    /// <summary>
    /// ShopController.Start calls this for each row, so entries already bought for good are
    /// destroyed before the shop is shown.
    /// </summary>
    public void InitItem()
    {
        if (PlayerPrefs.GetInt("is_" + ProductID, 0) == 1)
        {
            DestroyObject(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Coin items are paid with coins here; every other type goes to the store purchase below.
        if (_itemType == ShopItemType.Coin)
        {
            // Blocks buying a second copy while a stored power-up is still waiting to be used.
            if (PlayerPrefs.GetInt(ProductID, 0) == 1)
            {
                NotificationManager.ShowMessage("You have one " + ProductName);
                return;
            }

            if (PlayerPrefs.GetInt("is_" + ProductID, 0) == 1)
            {
                NotificationManager.ShowMessage("You bought it!");
                DestroyObject(gameObject);
                return;
            }

            if (ManagerController.Instance.Coin < Cost)
            {
                NotificationManager.ShowMessage("Not enough coin!");
                return;
            }

            // Coins are taken before the ID is matched. The branches below only decide what the
            // purchase grants.
            ManagerController.Instance.AddCoin(-Cost);
            if (ProductID == "mushroom")
            {
                PlayerPrefs.SetInt("mushroom", 1);
                NotificationManager.ShowMessage("You bougth one mushroom");
                // If the player is alive, active and small, the mushroom is used on the spot and
                // its stored flag goes back to 0. Otherwise the flag stays 1 so it can be used
                // later.
                if (Player.Instance.IsLive && Player.Instance.gameObject.activeInHierarchy && Player.Instance.IsSmall)
                {
                    Player.Instance.SetBigBounds(1);
                    PlayerPrefs.SetInt("mushroom", 0);
                }
            }
            else if (ProductID == "star")
            {
                PlayerPrefs.SetInt("star", 1);
                NotificationManager.ShowMessage("You bougth one star");
                if (Player.Instance.IsLive && Player.Instance.gameObject.activeInHierarchy)
                {
                    Player.Instance.StarState();
                    PlayerPrefs.SetInt("star", 0);
                }
            }
            else if (ProductID == "flower")
            {
                PlayerPrefs.SetInt("flower", 1);
                NotificationManager.ShowMessage("You bougth one flower");
                if (Player.Instance.IsLive && Player.Instance.gameObject.activeInHierarchy)
                {
                    Player.Instance.SetBigBounds(1);
                    Player.Instance.CanAttack = true;
                    PlayerPrefs.SetInt("flower", 0);
                }
            }
            else if (ProductID == "show_hidden_blocks")
            {
                // Unlike the power-up flags, this flag is not reset here, so the feature stays on
                // once bought.
                PlayerPrefs.SetInt("show_hidden_blocks", 1);
                NotificationManager.ShowMessage("You bougth one feature show hidden block");
            }

            // Refreshes the open shop's coin label after the deduction.
            PageManager.Instance.Shop.UpdateCoin();
            return;
        }

        if (PlayerPrefs.GetInt(ProductID, 0) == 1)
        {
            NotificationManager.ShowMessage("You have one " + ProductName);
            return;
        }

        if (PlayerPrefs.GetInt("is_" + ProductID, 0) == 1)
        {
            NotificationManager.ShowMessage("You bought it!");
            DestroyObject(gameObject);
            return;
        }

        // On the real-money path the same ownership checks run, and then the purchase is handed to
        // the store plugin.
        IAPPlugin.Instance.BuyBroduct(ProductID);
    }

    public int Cost;

    [SerializeField] private Image _icon;

    [SerializeField] private Text _itemName;

    [SerializeField] private Text _itemCost;

    /// <summary>
    /// Chooses between the coin path and the store path in OnPointerClick. It is set in the
    /// Inspector.
    /// </summary>
    [SerializeField] private ShopItemType _itemType;
}
