/*
 * Provides a persistent notification canvas loaded on first use from the "CanvasNotification"
 * resource. The canvas's first child holds a NotificationItem, and ShowMessage hands text to it
 * and plays the notify sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationManager : MonoBehaviour
{
    private static NotificationManager _instance;

    public static NotificationManager Instance
    {
        get
        {
            // Instantiate runs the new object's Awake, which sets _instance before it is returned.
            if (_instance == null)
                Instantiate(Resources.Load<GameObject>("CanvasNotification"));
            return _instance;
        }
    }

    public GameObject MessagePrefab;
    
    void Awake()
    {
        _instance = this;
        // The canvas survives scene loads, so the prefab is loaded only once.
        DontDestroyOnLoad(gameObject);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public static void ShowMessage(string message)
    {
        // One banner is reused, so a new message replaces the current one.
        var notify = Instance.transform.GetChild(0);
        notify.GetComponent<NotificationItem>().Show(message);
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.NotifySound);
    }

}
