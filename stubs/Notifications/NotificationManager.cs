// Stand-in for Assets.SimpleAndroidNotifications: keeps the scheduled notifications and answers with generated ids; shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell, Clock, Biohazard, Cloud }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title, Message;
		public Color SmallIconColor;
		public NotificationIcon SmallIcon;
		public bool Silent;
	}

	public static class NotificationManager
	{
		public static readonly List<NotificationParams> scheduled = new List<NotificationParams>();
		static int nextId;

		static NotificationManager()
		{
			Engine.onReset += () => {
				scheduled.Clear();
				nextId = 0;
			};
		}

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell, bool silent = false)
		{
			var notification = new NotificationParams { Id = ++nextId, Delay = delay, Title = title, Message = message, SmallIconColor = smallIconColor, SmallIcon = smallIcon, Silent = silent };
			scheduled.Add(notification);
			return notification.Id;
		}

		public static void CancelAll() { scheduled.Clear(); }

		// Nothing is ever displayed in the stand-in.
		public static void CancelAllDisplayed() { }
	}
}
