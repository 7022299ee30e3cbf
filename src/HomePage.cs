/*
 * Runs the home screen: a play button that opens the level page, two buttons that open the same
 * external store URL, and a settings popup whose sliders write sound and music volume into
 * SoundController. The settings panel is the popup's first child and slides in and out vertically.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomePage : PageBase
{
    public GameObject PopupSetting;
    public Slider SoundSlider;
    public Slider MusicSlider;
    // Use this for initialization
    void Start()
    {
        // Both sliders start at full volume each time this component starts.
        SoundSlider.value = 1;
        MusicSlider.value = 1;
    }

    public void ButtonPlayClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        PageManager.Instance.ShowPage(PageManager.Instance.LevelPage);
    }

    public void ButtonMoreClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.platformgame");
    }

    public void ButtonSettingClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        PopupSetting.gameObject.SetActive(true);
        // Only the first child moves: it jumps to y 600 and slides to the centre in 0.3 s. These
        // tweens use scaled time.
        RectTransform rt = PopupSetting.transform.GetChild(0).GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0,600);
        rt.DOAnchorPos(Vector2.zero,0.3f);
    }

    public void ButtonRateClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.platformgame");
    }

    public void SliderSoundChange(Slider slider)
    {
        SoundController.Instance.SoundVolume = slider.value;
    }

    public void SliderMusicChange(Slider slider)
    {
        SoundController.Instance.MusicVolume = slider.value;
    }

    public void ButtonCloseSetting()
    {
        RectTransform rt = PopupSetting.transform.GetChild(0).GetComponent<RectTransform>();
        // The panel slides up to y 1000, and the popup object is switched off only after that 0.3
        // s tween completes.
        rt.DOAnchorPos(new Vector2(0, 1000), 0.3f).OnComplete(() =>
        {
            PopupSetting.gameObject.SetActive(false);
        });
    }
}
