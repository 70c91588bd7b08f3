// Stand-in for OneSignal's Unity SDK: answers IdsAvailable with the device's ids, generated once and kept in PlayerPrefs; sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// IdsAvailable calls back at once with random ids kept in PlayerPrefs, where OneSignal's SDK waits
/// for ids from its server; EndInit starts nothing.
/// </summary>
public class OneSignal
{
	public enum OSInFocusDisplayOption { None }

	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	public class UnityBuilder
	{
		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate) { return this; }
		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }
		public UnityBuilder Settings(Dictionary<string, bool> settings) { return this; }
		public void EndInit() { }
	}

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) { return new UnityBuilder(); }

	public static void RegisterForPushNotifications() { }

	public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
	{
		if (!PlayerPrefs.HasKey("OneSignal.userId")) {
			PlayerPrefs.SetString("OneSignal.userId", Guid.NewGuid().ToString());
			PlayerPrefs.SetString("OneSignal.pushToken", Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		inIdsAvailableDelegate(PlayerPrefs.GetString("OneSignal.userId"), PlayerPrefs.GetString("OneSignal.pushToken"));
	}
}

public class OSNotificationOpenedResult
{
}
