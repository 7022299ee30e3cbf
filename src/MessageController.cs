using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageController : MonoBehaviour
{
    private static MessageController _instance;

    public static MessageController Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject canvas = new GameObject();
                canvas.AddComponent<Canvas>();
            }
            return _instance;
        }
    }

    public void ShowMessage()
    {
        
    }
}
