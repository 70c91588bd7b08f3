// Stand-in for EasyMobile's StoreReview and RatingDialogContent: the rating request does nothing.
using System;

namespace EasyMobile
{
	public static class StoreReview
	{
		public enum UserAction { Feedback, Rate }

		public static void RequestRating(RatingDialogContent content, Action<UserAction> callback) { }
	}

	public class RatingDialogContent
	{
		// Title, message, low and high rating messages, then the postpone, refuse, rate, cancel and feedback button labels.
		public RatingDialogContent(params string[] texts) { }
	}
}
