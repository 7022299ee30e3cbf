/*
 * Provides a lazily created singleton whose virtual ad and analytics methods only log to the
 * console, so subclasses can override them; whichever instance ran Awake last becomes the shared
 * instance.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class AdsBase : MonoBehaviour
{
	static AdsBase _instanceOfAdsBase = null;

	public static AdsBase instance
	{
		get
		{
			if (_instanceOfAdsBase == null)
			{
				// AddComponent runs Awake at once, which assigns the static field, so the getter
				// returns the new component rather than null.
				new GameObject("SankeSDK").AddComponent<AdsBase>();
			}
			return _instanceOfAdsBase;
		}
	}

	public virtual void Awake()
	{
		_instanceOfAdsBase = this;
	}

	public virtual void ShowFull()
	{
		Debug.Log("Show full ok");
	}

	public virtual void ShowBanner()
	{
		Debug.Log("Show banner ok");
	}

	public virtual void HideBanner()
	{
		Debug.Log("Hide banner ok");
	}

	public virtual void ShowVideo()
	{
		Debug.Log("Show video ok");
	}

	public virtual void ShowUnityVideo()
	{
		Debug.Log("Show unity video ok");
	}

	public virtual void ShowMoregamne()
	{
		Debug.Log("Show moregame");
	}

	public virtual void HideMoreGame()
	{
		Debug.Log("Hide moregame");
	}

	public virtual void GaLogEvent(string eventCategory, string eventAction)
	{
		Debug.Log("Show google analytic ok");
	}

	public virtual void GaLogScreen(string screenName)
	{
		Debug.Log("Ga log screen: " + screenName);
	}
}
