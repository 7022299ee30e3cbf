/*
 * Drives one offline full-screen promo card. SetInfor fills it from a MoreGameInfor and its cached
 * icon, and the install button opens the game link. Closing slides the card down out of its
 * parent, deactivates it, restores the Google banner if ManagerAds still wants one, and fires
 * OnAdsClose once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OffineFull : MonoBehaviour
{
	public Image ScrollImg;
    public Image IconImg;
    public RectTransform ImgRectTransform;
    public Text TextGameName;
	public string GameLink;


    public Action OnAdsClose;

    public void OnButtonInstallClicked()
    {
        print("Click instal game: " + this.TextGameName + ", gamelink: " + this.GameLink);
        Application.OpenURL(GameLink);
    }

    public void ButtonCloseClick()
    {
        // Slides down by the parent's height. SetUpdate(true) keeps the animation running even
        // when timeScale is 0.
        GetComponent<RectTransform>().DOAnchorPosY(-transform.parent.GetComponent<RectTransform>().sizeDelta.y, 0.3f).SetUpdate(true)
            .OnComplete(() => {
                gameObject.SetActive(false);
                print("Close ads");
                if (ManagerAds.Instance.IsShowBanner) {
                    GoogleAds.Instance.ShowBanner();
                }

                if (OnAdsClose != null) {
                    OnAdsClose();
                    // Clearing after the invoke makes each subscribed handler one-shot, so
                    // handlers added through ResetTimeScaleWhenAdsClose do not pile up.
                    OnAdsClose = null;
                }
            });
    }

    public void SetInfor(MoreGameInfor infor)
    {

        Texture2D texture2d = FileController.ReadImageFromReources(infor.ResourceName);

        // With no cached image, the name, link and sprites keep their previous values. The zero
        // pivot anchors the sprite at its bottom-left corner.
        if (texture2d != null)
        {
            this.TextGameName.text = infor.GameName;
            GameLink = infor.GameLink;
            IconImg.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
            ScrollImg.sprite = IconImg.sprite;
        }
    }
}
