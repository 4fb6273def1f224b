/*
 * Starts OneSignal when the component starts and registers a handler for opened and received
 * notifications. When a notification is opened, its additional data is read for coins, a title and
 * a reset-rate flag, and then the prize popup is shown. Missing or invalid keys fall back to
 * defaults and are logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PushController : MonoBehaviour
{

	public void Start() {
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
			.HandleNotificationOpened(this.HandleNotificationOpened)
			.HandleNotificationReceived(this.HandleNotificationReceived)
			.EndInit();
	}

	//==========================================================================================
	// PROPERTIES
	//==========================================================================================
	static string _userID;
	static string _pushToken;
	static string oneSignalDebugMessage;

	//==========================================================================================
	// HandleNotificationOpened
	//==========================================================================================
	private void HandleNotificationOpened(OSNotificationOpenedResult result) {

		Dictionary<string, object> data = result.notification.payload.additionalData;

		int coins = 0;
		string title = "No title received";

		// Coins stay 0 when the key is missing. For example, "50" gives 50, while "abc" fails
		// TryParse and logs the message, leaving 0.
		if (data.ContainsKey("coins") && Int32.TryParse(data["coins"].ToString(), out coins) == false) 
		{
			coins = 0;
			Debug.Log("HandleNotificationOpened - invalid key coins");
		}

		// The title falls back to "No title received" when the key is missing or empty.
		if (data.ContainsKey("title") && data["title"].ToString() != string.Empty)
		{
			title = data["title"].ToString();
		}
		else
		{
			Debug.Log("HandleNotificationOpened - invalid key title");
		}

		if (data.ContainsKey("resetRate") && data["resetRate"].ToString() != string.Empty)
		{
			// Any non-empty value clears the NeverShowAgain key that AppRate checks, so the rate
			// prompt can appear again.
			PlayerPrefs.SetInt ("NeverShowAgain",0);
		}
		else
		{
			Debug.Log("HandleNotificationOpened - invalid key resetRate");
		}
		AnalyticsController.sendEvent("HandleNotificationOpened");
        // Runs on every opened notification, even with 0 coins and the default title.
        GameController.instance._popPrizePush.OnShow(coins,title);
	}



	//==========================================================================================
	// HandleNotificationReceived
	//==========================================================================================
	private void HandleNotificationReceived(OSNotification result) {

	}


	//==========================================================================================
	// scheduleNotification
	//==========================================================================================
    public IEnumerator scheduleNotification( int daysFromNow = 0)
	{
		yield break;
	}
	

	//==========================================================================================
	// IdsAvailable
	//==========================================================================================
	private void IdsAvailable(string userID, string pushToken) {
		
		Debug.Log("UserID:" + userID);
		Debug.Log("pushToken:" + pushToken);
		// Keeps the latest ids in static fields shared by all instances.
		_userID = userID;
		_pushToken = pushToken;
	}

}
