using UnityEngine;

public class mainmenuPreviewer : MonoBehaviour {
	public RacingGameKit.Race_Camera raceCam;

	private float initAngle;
	// Use this for initialization
	void Start () {
		// Starts the house advert download that DynamicAds waits for.
		AVHouseAdManager.Manager.GetXMLFromServer (false);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
