using UnityEngine;

public class ingameHandler : MonoBehaviour {
	// Use this for initialization
	private float countdown;

	public float interstitialTime = 60;
	void Start () {
		countdown = interstitialTime;
	}
	
	// Update is called once per frame
	void Update () {
		// Uses real time, so slow motion does not delay the interstitial; the first one waits
		// interstitialTime from app start.
		if(Time.realtimeSinceStartup >= countdown)
		{
			if(AVAdMobManager.Instance.IsAdMobInterstitialReady())
			{
				AVAdMobManager.Instance.ShowAbMobIntersitial();
				
				Debug.Log ("show interstitial");
				
				countdown = Time.realtimeSinceStartup + interstitialTime;
			}
			else
			{
				// wait another 5 seconds to try to show again.
				countdown = Time.realtimeSinceStartup + 5;
			}
		}
	}
}
