// Stand-in for OneSignal's Unity SDK: keeps what it is asked and answers IdsAvailable with generated ids; sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	public static UnityBuilder builder { get; private set; }
	public static bool registeredForPush { get; private set; }
	static string userId, pushToken;

	static OneSignal()
	{
		Engine.onReset += () => {
			builder = null;
			registeredForPush = false;
			userId = pushToken = null;
		};
	}

	public class UnityBuilder
	{
		public string appID, googleProjectNumber;
		public NotificationOpened notificationOpenedDelegate;
		public OSInFocusDisplayOption displayOption = OSInFocusDisplayOption.InAppAlert;
		public Dictionary<string, bool> iOSSettings;
		public bool initialized;

		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate) { notificationOpenedDelegate = inNotificationOpenedDelegate; return this; }
		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { displayOption = display; return this; }
		public UnityBuilder Settings(Dictionary<string, bool> settings) { iOSSettings = settings; return this; }
		public void EndInit() { initialized = true; }
	}

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
	{
		builder = new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
		return builder;
	}

	public static void RegisterForPushNotifications() { registeredForPush = true; }

	public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
	{
		if (userId == null) {
			userId = Guid.NewGuid().ToString();
			pushToken = Guid.NewGuid().ToString("N");
		}
		inIdsAvailableDelegate(userId, pushToken);
	}
}

public class OSNotificationOpenedResult
{
}
