/*
 * Debug screen that sends ad requests to the shared AdsBase.instance. Pressing Space shows a
 * banner, and seven on-screen buttons show or hide full-screen, video, banner, Unity video and
 * more-game ads.
 */
using UnityEngine;

public class TestAPI : MonoBehaviour
{
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			AdsBase.instance.ShowBanner ();
		}
	}

	void OnGUI ()
	{
		// Every button is centred by subtracting half this width from the screen midpoint. The
		// buttons are stacked 50 pixels apart, from y = 50 down to y = 350.
		float width = 180;
		if (GUI.Button (new Rect (Screen.width / 2f - width / 2, 50, width, 50), "Show Popup")) {
			AdsBase.instance.ShowFull ();
		}
		if (GUI.Button (new Rect (Screen.width / 2f - width / 2, 100, width, 50), "Show Video Admob")) {
			AdsBase.instance.ShowVideo ();
		}
		if (GUI.Button (new Rect (Screen.width / 2f - width / 2, 150, width, 50), "Show Banner Admob")) {
			AdsBase.instance.ShowBanner ();
		}
		if (GUI.Button (new Rect (Screen.width / 2f - width / 2, 200, width, 50), "Hide Banner Admob")) {
			AdsBase.instance.HideBanner ();
		}

		if (GUI.Button (new Rect (Screen.width / 2f - width / 2, 250, width, 50), "Show Unity Ads")) {
			AdsBase.instance.ShowUnityVideo ();
		}

		if (GUI.Button (new Rect (Screen.width / 2f - width / 2, 300, width, 50), "Show Moregame")) {
			AdsBase.instance.ShowMoregamne ();
		}

		if (GUI.Button (new Rect (Screen.width / 2f - width / 2, 350, width, 50), "Hide Moregame")) {
			AdsBase.instance.HideMoreGame ();
		}
	}
	
}
