/*
 * Shows one notification banner. Show cancels any running animation, moves the banner to its own
 * height on the y axis, slides it to DefaultPosition in 0.3 s, holds it for 1 s, slides it back
 * and deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotificationItem : MonoBehaviour
{
    public RectTransform Rect;
    public Text TxtMessage;
    public Vector2 DefaultPosition;
    public CanvasGroup CanvasGroup;

    void Awake()
    {
        Rect = GetComponent<RectTransform>();
        TxtMessage = transform.GetChild(0).GetComponent<Text>();
        CanvasGroup = GetComponent<CanvasGroup>();
    }

    public void Show(string message)
    {
        gameObject.SetActive(true);
        // Killing tweens here lets a new message replace one still on screen.
        Rect.DOKill();
        transform.localScale = Vector3.one;
        Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, Rect.sizeDelta.y);
        TxtMessage.text = message;
        // SetUpdate(true) keeps the banner moving while the game is paused.
        Rect.DOAnchorPos(DefaultPosition, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            Rect.DOAnchorPos(new Vector2(Rect.anchoredPosition.x, Rect.sizeDelta.y), 0.3f).SetDelay(1).SetUpdate(true).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        });
    }
}
