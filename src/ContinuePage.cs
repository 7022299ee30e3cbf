using System;
using UnityEngine;

/// <summary>
/// Popup offering a video to continue from the checkpoint. A watched video continues the game
/// through ManagerAds.OnVideoClose, which hides this page; closing runs the callback given to Show.
/// </summary>
public class ContinuePage : MonoBehaviour
{
    private Action _onClose;

    public void Show(Action onClose)
    {
        _onClose = onClose;
        gameObject.SetActive(true);
    }

    public void ButtonVideoClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        ManagerAds.ShowVideoAds();
    }

    public void ButtonCloseClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        gameObject.SetActive(false);
        var onClose = _onClose;
        _onClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
