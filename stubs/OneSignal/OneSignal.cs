// Stand-in for OneSignal's Unity SDK: answers IdsAvailable with ids generated once and kept; sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public enum OSInFocusDisplayOption { None }

	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	static string userId, pushToken;

	static OneSignal()
	{
		Engine.onReset += () => { userId = pushToken = null; };
	}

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
