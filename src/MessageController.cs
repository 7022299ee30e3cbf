/*
 * Gives a lazily created singleton: if no instance exists, it makes a new GameObject with a Canvas
 * and attaches itself to it.
 */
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
                _instance = canvas.AddComponent<MessageController>();
            }
            return _instance;
        }
    }

    public void ShowMessage()
    {
        
    }
}
