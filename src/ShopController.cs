/*
 * Drives a shop panel that slides in from the right, animates its item rows open, shows the
 * player's coin total and hands control back to a caller when closed. Start lets each child row of
 * Contain remove itself if it was already bought. ShowShop stores a callback that CloseShop runs
 * once and then clears. The tweens here use SetUpdate(true), so they play even while
 * Time.timeScale is zero, such as during a pause.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

[Serializable]
public class ShopItemInfor
{
    public string IconName;

    public string ItemName;

    public float ItemCost;

    public ShopItemType ItemType;
}

public class ShopController : MonoBehaviour
{
    public GameObject ShopItemPrefab;

    public Transform Contain;

    public List<ShopItemInfor> ItemsInfor;

    public List<Sprite> Sprites;

    public Text TextCoin;

    private void Start()
    {
        foreach (Transform item in Contain)
        {
            item.GetComponent<ShopItem>().InitItem();
        }
    }

    private void OnEnable()
    {
        UpdateCoin();
    }

    public void ShowShop(Action callBack)
    {
        // Returning early while the panel is open stops a second call from restarting the
        // animation or replacing the stored callback.
        if (gameObject.activeInHierarchy)
        {
            return;
        }

        var rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(1280f, 0f);
        rectTransform.DOAnchorPos(Vector2.zero, 0.2f).SetUpdate(true);
        _callBack = callBack;
        gameObject.SetActive(true);
        var index = 0;
        // Each row's height starts at 0 and grows to 500 after a staggered delay. For example, the
        // third row (index 2) waits 2 * 0.1 + 0.2 = 0.4 s, so every row starts after the 0.2 s
        // slide-in.
        foreach (RectTransform row in Contain)
        {
            row.sizeDelta = new Vector2(row.sizeDelta.x, 0f);
            row.DOSizeDelta(new Vector2(row.sizeDelta.x, 500f), 0.3f)
                .SetDelay(index * 0.1f + 0.2f)
                .SetUpdate(true);
            index++;
        }
    }

    public void UpdateCoin()
    {
        TextCoin.text = "COINS: " + ManagerController.Instance.Coin;
    }

    public void CloseShop()
    {
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.DOAnchorPos(new Vector2(1280f, 0f), 0.2f)
            .OnComplete(() => { gameObject.SetActive(false); })
            .SetUpdate(true);
        if (_callBack == null)
        {
            return;
        }

        // The callback runs right away, before the slide-out tween finishes. It is then cleared,
        // so a later close with no new ShowShop calls nothing.
        _callBack();
        _callBack = null;
    }

    public void ButtonCloseShopClick()
    {
        CloseShop();
    }

    private Action _callBack;
}
