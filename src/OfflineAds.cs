using DG.Tweening;
using UnityEngine;

/// <summary>
/// House ads shown when AdMob has nothing: a banner and a full-screen more-game promotion.
/// </summary>
public class OfflineAds : MonoBehaviour
{
    public static OfflineAds Instance;
    public GameObject Background;
    public GameObject Banner;
    public OffineFull Full;

    void Awake()
    {
        Instance = this;
    }

    public void ShowBanner()
    {
        Banner.SetActive(true);
        Background.SetActive(true);
    }

    public void HideBanner()
    {
        Banner.SetActive(false);
    }

    /// <summary>
    /// Shows a random more-game entry, sliding up from below on unscaled time as OffineFull's
    /// close slides it down.
    /// </summary>
    public void ShowFull()
    {
        var mores = ManagerAds.Instance.Mores;
        if (mores.Count == 0)
            return;
        Full.SetInfor(mores[Random.Range(0, mores.Count)]);
        Full.gameObject.SetActive(true);
        var rect = Full.GetComponent<RectTransform>();
        rect.DOKill();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x,
            -Full.transform.parent.GetComponent<RectTransform>().sizeDelta.y);
        rect.DOAnchorPosY(0, 0.3f).SetUpdate(true);
    }

    public OffineFull GetFull()
    {
        return Full;
    }
}
