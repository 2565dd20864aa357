/*
 * Static helpers that forward advert links, with a fixed referral tag and the source slot, and
 * more-games requests to AVAndroidInterface.
 */
using UnityEngine;


class AVHouseAdInterface
{
	#region public static

	// open the advert url
	public static void OpenHouseAdUrl(string urlLink,string fromSlotId)
	{
		AVAndroidInterface.HouseAds.ShowAppLinkInMarketPlaceWithReferral(urlLink,"piggybankmania",fromSlotId);
	}
	
	public static void OpenMoreGamesPage()
	{
		AVAndroidInterface.HouseAds.ShowMoreGamesInMarketPlace();
	}
	
	#endregion

}
