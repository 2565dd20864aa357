/*
 * Takes a screenshot with some objects hidden and others shown. Start records which listed objects
 * need flipping, capture only sets a flag, LateUpdate flips them and requests the shot, and the
 * next frame's Update flips them back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenShooter : MonoBehaviour {
	public bool pauseEditor = false;

	private bool recoverState = false;
	
	public GameObject[] notIncluded;
	public GameObject[] forceIncluded;

	private bool doCapture = false;

	private List<GameObject> toggleList = new List<GameObject>();

	// Use this for initialization
	void Start () {
		// Only objects whose current state differs from the wanted one are listed. States are read
		// once here, so later changes are not tracked.
		for(int i = 0; i < notIncluded.Length; i++)
		{
			if(notIncluded[i].activeSelf)
			{
				toggleList.Add(notIncluded[i]);
			}
		}

		for(int i = 0; i < forceIncluded.Length; i++)
		{
			if(!forceIncluded[i].activeSelf)
			{
				toggleList.Add(forceIncluded[i]);
			}
		}
	}

	public void capture(){
		doCapture = true;
	}

	// Update is called once per frame
	void LateUpdate () {
		if (doCapture) {
			doCapture = false;
			recoverState = true;
			
			for (int i = 0; i < toggleList.Count; i++) {
				toggleList [i].SetActive (!toggleList [i].activeSelf);
			}
			
			// Random.value in the file name makes overwriting an earlier shot unlikely.
			string name = "screen_shoot_" + Random.value + ".jpg";
			Application.CaptureScreenshot (name);
		}
	}
	
	void Update(){
		if (recoverState) {
			for (int i = 0; i < toggleList.Count; i++) {
				toggleList [i].SetActive (!toggleList [i].activeSelf);
			}
			
			recoverState = false;
		}
	}
}
