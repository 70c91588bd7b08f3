// Stand-in for EasyMobile's StoreReview and RatingDialogContent: the rating request does nothing.
using System;

namespace EasyMobile
{
	public static class StoreReview
	{
		public enum UserAction { Refuse, Postpone, Feedback, Rate }

		public static void RequestRating(RatingDialogContent content, Action<UserAction> callback) { }
	}

	public class RatingDialogContent
	{
		public readonly string[] texts;

		// Title, message, low and high rating messages, then the postpone, refuse, rate, cancel and feedback button labels.
		public RatingDialogContent(params string[] texts) { this.texts = texts; }
	}
}
