/*
 * Callback signatures shared across the game for adverts, object picking, social login, purchases
 * and dialogs. UnityEngine is imported only because the two object events pass a Transform.
 */
using UnityEngine;

public delegate void EventAdData();
public delegate void EventAdImage(string slotId);
public delegate void EventNearestObject(Transform trans, int index);
public delegate void EventObjectSelected(Transform trans, int index);
public delegate void FacebookFriendHandler();
public delegate void FacebookLoginHandler();
public delegate void InAppBoughtFunction();
public delegate void Interaction();
public delegate void ProfilePictureDownloaded();
public delegate void PurchaseFailedHandler(AVInAppID id);
public delegate void YesNoDialogFunction(bool yes);
