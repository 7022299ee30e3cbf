/*
 * Switches between UI pages and owns the screen fader, the loading object and the gameplay Control
 * object. Awake sets the static Instance, and Start hides every page in Pages except CurPage.
 * ShowPage swaps pages, and RunFaderIn and RunFaderOut dim the full-screen Fader to black and
 * back, then run a callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PageManager : MonoBehaviour
{
    public static PageManager Instance;

    public Transform ContainPage;
    public List<PageBase> Pages;
    public GameObject Control;
    public Image Fader;
    public GameObject Loading;
    public PageBase CurPage;
    public HomePage HomePage;
    public LevelPage LevelPage;
    public GamePage GamePage;
    public ShopController Shop;

	// Use this for initialization
	void Awake () 
    {
	    // Set in Awake so other scripts can use Instance in their own Start.
	    Instance = this;
	}

    // Use this for initialization
    void Start()
    {
        foreach (var page in Pages)
        {
            page.gameObject.SetActive(false);
        }
        // CurPage must be assigned in the inspector; it is the only page left visible at start-up.
        CurPage.gameObject.SetActive(true);
    }

    public void ShowPage(PageBase page)
    {
        // The old page is hidden at once. The new page is moved to the end of its parent so it
        // draws on top, then plays its own transition.
        CurPage.gameObject.SetActive(false);
        CurPage = page;
        CurPage.transform.SetAsLastSibling();
        CurPage.ShowPage();
    }

    public PageBase FindPage(string pageName)
    {
        // Matches on the GameObject name and returns null when no page matches.
        return Pages.Find(s => s.name == pageName);
    }

    public void RunFaderIn(Action callBack =null)
    {
        // Gameplay controls are hidden before the screen darkens.
        if (Control.activeInHierarchy)
        {
            Control.SetActive(false);
        }
        // Always starts from fully transparent and fades to black over 1 s on unscaled time, so it
        // also works while paused.
        Fader.color = new Color(0,0,0,0);
        Fader.DOColor(new Color(0, 0, 0, 1), 1).SetUpdate(true).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }

        });
    }

    public void RunFaderOut(Action callBack = null , float delay = 0)
    {
        // The optional delay holds the fade before it starts.
        Fader.DOColor(new Color(0, 0, 0, 0), 1).SetUpdate(true).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        }).SetDelay(delay);

    }

    public void ButtonRemoveAdsClick()
    {
        IAPPlugin.Instance.BuyBroduct("remove_ads");
    }
}
