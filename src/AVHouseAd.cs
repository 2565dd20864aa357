/*
 * Serializable settings for one house advert; pressing it passes the advert URL and slot id on for
 * opening.
 */
using System;
using UnityEngine;


[Serializable]
public class AVHouseAd 
{
	public bool active;
	public bool HD;
	public bool defaultAd;
	public int updateTime;
	public string slotId;
	public string adURL;
	public string imageURL; 
	public Texture2D image;
	public float x;
	public float y;

	public void AdvertPressed()
	{
		AVHouseAdInterface.OpenHouseAdUrl(adURL,slotId);
	}
}
