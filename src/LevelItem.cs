/*
 * Level-selection button. Init sets the background sprite, shows the star only when a star sprite
 * is given, and shows or hides a two-digit level label. A click on an unlocked level plays a
 * sound, stores the level as the map index, hides the banner ad, and after a fade builds the map
 * and shows the game page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelItem : MonoBehaviour, IPointerClickHandler
{
    public int Level;
    public Image ImgBg;
    public Image ImgStar;
    public Text TxtLevel;

    public void Init(int level, Sprite bgSprite, Sprite starSprite = null, bool showLevel = true)
    {
        Level = level;
        ImgStar.gameObject.SetActive(starSprite != null);

        ImgBg.sprite = bgSprite;
        ImgStar.sprite = starSprite;

        if (!showLevel)
        {
            TxtLevel.enabled = false;
        }
        else
        {
            TxtLevel.enabled = true;
            // The "00" format pads single digits, so level 7 shows "07" and level 12 shows "12".
            TxtLevel.text = Level.ToString("00");
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Level numbers start at 1 and the list starts at 0, so level 1 reads entry 0. Clicks on
        // locked levels do nothing.
        if (PageManager.Instance.LevelPage.ListLevelInfor[Level-1].Open)
        {
            SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
            MapController.Instance.MapIndex = Level;
            PageManager.Instance.RunFaderIn(() =>
            {
                MapController.Instance.StartCoroutine(MapController.Instance.CreateMap(false));
                PageManager.Instance.ShowPage(PageManager.Instance.GamePage);
            });
            ManagerAds.HideBannerAds();
        }
    }
}
