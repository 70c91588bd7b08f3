// Stand-in for EasyMobile's StoreReview and RatingDialogContent: the rating dialog is the host's; a request is kept until
// the person answers it (the player's rate line).
using System;

namespace EasyMobile
{
	public static class StoreReview
	{
		public enum UserAction { Feedback, Rate }

		static Action<UserAction> asked;

		public static void RequestRating(RatingDialogContent content, Action<UserAction> callback) { asked = callback; }

		// Stand-in only: the person's stars in the open dialog; a high rating (4 or 5) rates the game, a low one gives feedback.
		// False when no dialog is open.
		public static bool Answer(int stars)
		{
			Action<UserAction> callback = asked;
			asked = null;
			if (callback == null) return false;
			callback(stars >= 4 ? UserAction.Rate : UserAction.Feedback);
			return true;
		}
	}

	public class RatingDialogContent
	{
		// Title, message, low and high rating messages, then the postpone, refuse, rate, cancel and feedback button labels.
		public RatingDialogContent(params string[] texts) { }
	}
}
