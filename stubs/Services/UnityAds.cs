// Plain stand-in for the Unity Ads wrapper, written for this project: no network; a shown video counts as watched.
using System;
using UnityEngine;

public class UnityAds : MonoBehaviour
{
    public static UnityAds Instance;

    public string gameId;

    private bool _ready;

    void Awake()
    {
        Instance = this;
    }

    public void LoadAds()
    {
        _ready = !string.IsNullOrEmpty(gameId);
        Debug.Log("UnityAds: LoadAds (game id \"" + gameId + "\") - ready: " + _ready);
    }

    public bool IsReady()
    {
        return _ready;
    }

    public void ShowVideo()
    {
        Debug.Log("UnityAds: ShowVideo - watched");
        Action onClose = ManagerAds.OnVideoClose;
        ManagerAds.OnVideoClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
