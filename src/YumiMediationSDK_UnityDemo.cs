/*
 * Test screen for the ad mediation SDK drawn with IMGUI. Each OnGUI pass builds a button style and
 * lays out a grid of buttons. Each button calls the SDK directly: banner init, load and remove;
 * interstitial init and present; video load, check and play; splash request; and the debug center.
 * The placement, channel, version and app key values come from the private fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class YumiMediationSDK_UnityDemo : MonoBehaviour {

	private string bannerPlacementID = "YOUR_BANNER_PLACEMENT_ID";
	private string interstitialPlacementID = "YOUR_INTERSTITIAL_PLACEMENT_ID";
	private string videoPlacementID = "YOUR_VIDEO_PLACEMENT_ID";
	private string splashPlacementID = "YOUR_SPLASH_PLACEMENT_ID";
	private string nativePlacementID  = String.Empty;
	private string channelID  = String.Empty;
	private string versionID  = String.Empty;
	private string appKey  = String.Empty;

	private void OnGUI (){

		GUIStyle buttonStyle = new GUIStyle (GUI.skin.button);
		buttonStyle.fontSize=25;

		// The font is loaded again on every OnGUI call.
		Font font=(Font)Resources.Load("Fonts/comic",typeof(Font));
		buttonStyle.font = font;

		buttonStyle.normal.textColor = Color.white;
		buttonStyle.hover.textColor = Color.white;

		// Leaves 40-pixel margins with 10-pixel gaps; on a screen 1080 wide, two columns are (1080
		// − 90) / 2 = 495 and three are (1080 − 100) / 3 = 326.
		int eachWidth = (Screen.width - 80 - 10) / 2;
		int threeWidth = (Screen.width - 80 - 20) / 3;

		if (GUI.Button (new Rect (40, 44, eachWidth, 120), "init banner", buttonStyle)) {
			YumiMediationSDK_Unity.initYumiMediationBanner (bannerPlacementID, channelID, versionID, YumiMediationSDK_Unity.YumiMediationBannerPosition.YumiMediationBannerPositionBottom);

			// Loading follows straight after the banner is set up at the bottom position.
			YumiMediationSDK_Unity.loadAd (false);
		}
		if (GUI.Button (new Rect (40 + eachWidth + 10, 44, eachWidth, 120), "reomve banner", buttonStyle)) {

            // Expects a "width_height" string such as "320_50", which logs 320.00 and 50.00; any
            // other number of parts leaves both at 0.
            string[] sizes = YumiMediationSDK_Unity.fetchBannerAdSize().Split('_');
            double width = 0, height = 0;
            if (sizes.Length == 2)
            {
                width = Convert.ToDouble(sizes[0]);
                height = Convert.ToDouble(sizes[1]);
            }
            Debug.Log(string.Format("width = {0:N2} , height = {1:N2}", width, height));

			YumiMediationSDK_Unity.removeBanner ();
		}
		if (GUI.Button (new Rect (40, 44 + 120 + 10, eachWidth, 120), "init interstital", buttonStyle)) {
			YumiMediationSDK_Unity.initYumiMediationInterstitial (interstitialPlacementID, channelID, versionID);
		}
		if (GUI.Button (new Rect (40 + eachWidth + 10, 44 + 120 + 10, eachWidth, 120), "present interstital", buttonStyle)) {
			// When no interstitial is ready, the click does nothing.
			if (YumiMediationSDK_Unity.isInterstitialReady()) {
				YumiMediationSDK_Unity.present ();
			}
		}

		if (GUI.Button (new Rect (40, 44 + 120 + 10 + 120 + 10, threeWidth, 120), "init video", buttonStyle)) {
			YumiMediationSDK_Unity.loadYumiMediationVideo (videoPlacementID, channelID, versionID);
		}
		if (GUI.Button (new Rect (40 + threeWidth + 10, 44 + 120 + 10 + 120 + 10, threeWidth, 120), "isReady", buttonStyle)) {
			Debug.Log (YumiMediationSDK_Unity.isVideoReady()?"existed video":"no video");
		}
		// The third column starts after two column widths and two 10-pixel gaps.
		if (GUI.Button (new Rect (40 + threeWidth*2 + 20, 44 + 120 + 10 + 120 + 10, threeWidth, 120), "play video", buttonStyle)) {
			if (YumiMediationSDK_Unity.isVideoReady()) {
				YumiMediationSDK_Unity.playVideo ();
			}
			
		}
		// The rows start at y 44, 174, 304, 434 and 564, each 120 high.
		if (GUI.Button (new Rect (40, 44 + 120 + 10 + 120 + 10+130, threeWidth, 120), "request splash", buttonStyle)) {
			YumiMediationSDK_Unity.showYumiAdsSplash (splashPlacementID,appKey);
		}
		if (GUI.Button (new Rect (40, 44 + 120 + 10 + 120 + 10+130+130, threeWidth, 120), "present Debug center", buttonStyle)) {
			YumiMediationSDK_Unity.presentYumiMediationDebugCenter (bannerPlacementID, interstitialPlacementID, videoPlacementID,nativePlacementID,channelID,versionID);
		}

	}

	void Start () {
	
	}
	

	void Update () {
	
	}
}
