// Plain stand-in for the in-app billing plugin, written for this project: no purchase is ever paid.
using UnityEngine;

public class IAPPlugin : MonoBehaviour
{
    private static IAPPlugin _instance;

    public static IAPPlugin Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("IAPPlugin").AddComponent<IAPPlugin>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void BuyBroduct(string productId)
    {
        Debug.Log("IAPPlugin: the purchase of " + productId + " was not paid");
    }
}
