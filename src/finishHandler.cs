/*
 * Times laps at a trigger: the Player's first exit starts the clock, and each later exit ends a
 * lap. A lap is saved as the best when it beats the stored time or none is stored, then the clock
 * restarts from zero. Laps under 60 seconds are never saved.
 */
using UnityEngine;

public class finishHandler : MonoBehaviour {
	public float bestTime;
	
	private float timeElapsed;
	
	private bool isCounting;
	
	public tk2dTextMesh bestTimeTxt;
	// Use this for initialization
	void Start () {
		// -1 means no best lap yet, and parseTime shows it as zeros.
		bestTime = PlayerPrefs.GetFloat ("bestTime", -1);
		
		updateText ();
	}
	
	string parseTime(float time)
	{
		if(time <= 0)
		{
			return "00:00:00";
		}
		
		// Formats minutes:seconds:hundredths, each padded to two digits, so 75.456 gives 1, 15 and
		// 45, shown as 01:15:45.
		int minutes = Mathf.FloorToInt (time / 60);
		int seconds = Mathf.FloorToInt (time - minutes * 60);
		int decimals = Mathf.FloorToInt ((time - minutes * 60 - seconds) * 100);
		
		string timeText1 = minutes.ToString();
		string timeText2 = seconds.ToString();
		string timeText3 = decimals.ToString();
		
		if(minutes < 10)
		{
			timeText1 = "0" + timeText1;
		}
		
		if(seconds < 10)
		{
			timeText2 = "0" + timeText2;
		}
		
		if(decimals < 10)
		{
			timeText3 = "0" + timeText3;
		}
		
		return timeText1 + ":" + timeText2 + ":" + timeText3;
	}
	
	void updateText()
	{
		bestTimeTxt.text = "Best Lap\n" + parseTime (bestTime) + "\nCurrent Lap\n" + parseTime (timeElapsed);
	}
	
	void OnTriggerExit (Collider other)
	{
		if (other.CompareTag ("Player")) {
			if(isCounting)
			{
				if(timeElapsed <= bestTime || bestTime <= 0)
				{
					if(timeElapsed >= 60)
					{
						bestTime = timeElapsed;
						PlayerPrefs.SetFloat ("bestTime", bestTime);
					}
				}
				timeElapsed = 0;
			}
			else
			{
				isCounting = true;
			}

			Debug.Log ("isCount" + isCounting);
		}	
	}
	
	// Update is called once per frame
	void Update () {
		if(isCounting)
		{
			timeElapsed += Time.deltaTime;
			updateText();
		}
	}
}
