/*
 * Drives the in-game UI: the top bar, the score, time, coin and level labels, and the pause,
 * game-over and level-complete popups. ShowPopup and HidePopup play every popup's fade, slide and
 * rotate animation, and CurrentPopup remembers the last popup shown so the home button knows which
 * one to close. The button handlers pause or resume time, show or hide ads, and either return to
 * the level page or fade out and rebuild the map through MapController. Time.timeScale is shared
 * with ManagerController, which resets it to 1 in SetNewGame.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GamePage : PageBase
{
    public RectTransform PopupCompleteLevel;
    public RectTransform PopupGameover;
    public RectTransform PopupPause;
    public GameObject TopBar;
    [HideInInspector] public RectTransform CurrentPopup;
    public Text ScoreView;
    public Text TimeView;
    public Text CoinView;
    public Text LevelView;
    public ContinuePage ContinuePopup;
    /// <summary>
    /// Off-screen anchored position that popups slide in from and back out to.
    /// </summary>
    private Vector2 _outPos = new Vector2(500, 800);


    // Use this for initialization
    void Start()
    {
        PopupCompleteLevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets CurrentPopup and resets the popup to transparent, off-screen and tilted by -60 degrees,
    /// then animates it to the centre over 0.5 s. SetUpdate(true) makes the tweens use unscaled
    /// time, so they still play while Time.timeScale is 0 during pause.
    /// </summary>
    public void ShowPopup(RectTransform popup, Action callBack = null)
    {
        CurrentPopup = popup;
        popup.GetComponent<CanvasGroup>().alpha = 0;
        popup.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetUpdate(true);
        popup.anchoredPosition = _outPos;
        popup.eulerAngles = new Vector3(0, 0, -60);
        popup.gameObject.SetActive(true);
        popup.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
        // The callback is attached to the rotation tween, so it fires once the popup has settled
        // at the centre.
        popup.transform.DORotate(Vector3.zero, 0.5f, RotateMode.Fast).SetEase(Ease.OutBack).SetUpdate(true)
            .OnComplete(() =>
            {
                if (callBack != null)
                {
                    callBack();
                }
            });
    }

    /// <summary>
    /// Reverses ShowPopup over 0.5 s on unscaled time. The callback runs before the popup is
    /// deactivated, so it can still read the popup's state.
    /// </summary>
    public void HidePopup(RectTransform popup, Action callBack = null)
    {
        popup.GetComponent<CanvasGroup>().alpha = 1;
        popup.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetUpdate(true);
        popup.DOAnchorPos(_outPos, 0.5f).SetEase(Ease.InBack).SetUpdate(true);
        popup.transform.DORotate(new Vector3(0, 0, -60), 0.5f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
            popup.gameObject.SetActive(false);
        });
    }

    public void ButtonPauseClick()
    {
        // Ignores the click while any popup is visible or the player is not playing, so pause
        // can't stack over game-over or level-complete.
        if ((CurrentPopup != null && CurrentPopup.gameObject.activeInHierarchy) || !Player.Instance.IsPlaying)
        {
            return;
        }

        PageManager.Instance.Control.SetActive(false);
        ManagerAds.ShowFullAds(ManagerController.CheckCanShowAds());
        ManagerAds.ShowBannerAds(ManagerController.CheckCanShowAds());
        TopBar.gameObject.SetActive(false);
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        if (PopupPause.gameObject.activeInHierarchy)
        {
            return;
        }

        // Freezes gameplay; the popup still animates because its tweens run on unscaled time.
        Time.timeScale = 0;
        ShowPopup(PopupPause);
    }

    public void ButtonResumeClick()
    {
        ManagerAds.HideBannerAds();
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        // Controls and normal time come back only after the popup has finished sliding out, so
        // play can't resume under a half-hidden popup.
        HidePopup(PopupPause, () =>
        {
            TopBar.gameObject.SetActive(true);
            PageManager.Instance.Control.SetActive(true);
            Time.timeScale = 1;
        });
    }

    public void ShowPopupCompleteLevel()
    {
        TopBar.gameObject.SetActive(false);
        ShowPopup(PopupCompleteLevel, () =>
        {
            ManagerAds.ShowFullAds(ManagerController.CheckCanShowAds());
        });
    }

    public void ShowPopupGameover()
    {
        TopBar.gameObject.SetActive(false);
        ShowPopup(PopupGameover);
    }

    public void HidePopupGameover()
    {
        HidePopup(PopupGameover);
    }

    public void HidePopupComplete()
    {
        HidePopup(PopupCompleteLevel);
    }


    /// <summary>
    /// Stops the countdown right away, then leaves the map and opens the level page once the
    /// current popup has animated out.
    /// </summary>
    public void ButtonHomeClick()
    {
        ManagerAds.ShowBannerAds(ManagerController.CheckCanShowAds());
        ManagerController.Instance.StopCountDown();
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        HidePopup(CurrentPopup, () =>
        {
            Player.Instance.IsPlaying = false;
            // Time is restored here because the page could have been reached from the paused
            // state, where timeScale is 0.
            Time.timeScale = 1f;
            MapController.Instance.ClearMap();
            PageManager.Instance.ShowPage(PageManager.Instance.LevelPage);
        });
    }

    public void ButtonReplayClick()
    {
        Player.Instance.IsPlaying = false;
        ManagerAds.HideBannerAds();
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        // The pause popup is switched off at once without animation, while game-over and complete
        // slide out. The fader then darkens the screen and the map is rebuilt behind it.
        if (PopupPause.gameObject.activeInHierarchy)
        {
            PopupPause.gameObject.SetActive(false);
        }
        else if (PopupGameover.gameObject.activeInHierarchy)
        {
            HidePopupGameover();
        }
        else if (PopupCompleteLevel.gameObject.activeInHierarchy)
        {
            HidePopupComplete();
        }
        PageManager.Instance.RunFaderIn(() =>
        {
            PageManager.Instance.Loading.SetActive(true);
            ManagerController.Instance.StartCoroutine(MapController.Instance.CreateMap());
        });
    }

    public void ButtonNextClick()
    {
        // 80 matches the level count in LevelPage, so finishing the last level goes home instead
        // of loading a level past the end.
        if (MapController.Instance.MapIndex >= 80)
        {
            ButtonHomeClick();
            return;
        }
        Player.Instance.IsPlaying = false;
        ManagerAds.HideBannerAds();
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        HidePopupComplete();
        PageManager.Instance.RunFaderIn(() =>
        {
            // MapIndex is incremented only once the screen is fully dark, so the next map is built
            // for the new index.
            MapController.Instance.MapIndex++;
            PageManager.Instance.Loading.SetActive(true);
            ManagerController.Instance.StartCoroutine(MapController.Instance.CreateMap(true));
        });
    }

    public void ButtonShopClick()
    {
        // Only opens the shop during live play. When the shop closes, its callback shows the pause
        // popup, so the player resumes through that popup's resume button.
        if (Player.Instance.IsLive && Player.Instance.IsPlaying)
        {
            Time.timeScale = 0;
            PageManager.Instance.Control.SetActive(false);
            PageManager.Instance.Shop.ShowShop(() =>
            {
                ShowPopup(PopupPause);
            });
        }
    }
}
