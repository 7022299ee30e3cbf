/*
 * Mirrors loading progress reported by ManagerAds onto this image's fill amount, subscribing in
 * Start and unsubscribing once the value reaches 1 so later events no longer touch it.
 */
using UnityEngine;
using UnityEngine.UI;

public class APILoadPage : MonoBehaviour {

    public Image Progess;



    
    // Use this for initialization
    void Start () {
        Progess.fillAmount = 0;
        ManagerAds.OnLoadingSceneChangeValue += LoadingChangeValue;
    }
    void LoadingChangeValue(float value)
    {
        Progess.fillAmount = value;
        if(value>=1)
        {
            ManagerAds.OnLoadingSceneChangeValue -= LoadingChangeValue;
        }
    }
}
