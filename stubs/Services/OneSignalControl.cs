// Plain stand-in for the OneSignal push-notification wrapper, written for this project: no network; the host says whether this is a test device.
using System;
using UnityEngine;

public class OneSignalControl : MonoBehaviour
{
    public static Action OnPushWithUserDevide;
    public static Action OnPushWithTestDevide;

    public static bool IsTestDevice;

    static OneSignalControl()
    {
        Engine.Resetting += () =>
        {
            OnPushWithUserDevide = null;
            OnPushWithTestDevide = null;
            IsTestDevice = false;
        };
    }

    public void StartPush(string token, string api)
    {
        Debug.Log("OneSignalControl: StartPush (token \"" + token + "\", api \"" + api + "\") - "
            + (IsTestDevice ? "test device" : "user device"));
        Action handler = IsTestDevice ? OnPushWithTestDevide : OnPushWithUserDevide;
        if (handler != null)
        {
            handler();
        }
    }
}
