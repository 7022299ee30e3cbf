/*
 * Base page transition: it activates the page, fades its CanvasGroup in over 0.5 s and drops it
 * from 100 units above to y 0 over 0.2 s, on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PageBase : MonoBehaviour
{
    public virtual void ShowPage()
    {
        gameObject.SetActive(true);
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetUpdate(true);
        GetComponent<RectTransform>().anchoredPosition += Vector2.up * 100;
        GetComponent<RectTransform>().DOAnchorPosY(0, 0.2f).SetUpdate(true);
    }
}
