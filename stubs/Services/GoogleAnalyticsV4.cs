// Plain stand-in for the Google Analytics v4 plugin, written for this project: no network; each report is printed.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string otherTrackingCode;
    public string productName;
    public string bundleIdentifier;

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Debug.Log("GoogleAnalyticsV4: screen \"" + title + "\"");
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("GoogleAnalyticsV4: event \"" + category + "\" / \"" + action + "\" / \"" + label + "\" / " + value);
    }
}
