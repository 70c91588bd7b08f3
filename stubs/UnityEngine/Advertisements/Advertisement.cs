// Stand-in for Unity Ads' UnityEngine.Advertisements: no ad is shown; Show answers ShowResult.Finished after the ad's time.
using System;

namespace UnityEngine.Advertisements
{
	/// <summary>
	/// No ad is loaded: Show answers Finished after one second of unscaled time, never Skipped, and
	/// IsReady ignores the placement id that Unity Ads checks.
	/// </summary>
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		const float adSeconds = 1f;

		static bool isInitialized, isShowing;

		static Advertisement()
		{
			Engine.onReset += () => isInitialized = isShowing = false;
		}

		public static void Initialize(string gameId) { isInitialized = true; }

		public static bool IsReady(string placementId)
		{
			return isInitialized && !isShowing && Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Action<ShowResult> callback = showOptions != null ? showOptions.resultCallback : null;
			if (!IsReady(placementId)) {
				if (callback != null) callback(ShowResult.Failed);
				return;
			}
			isShowing = true;
			GameObject go = new GameObject("~Advertisement");
			Object.DontDestroyOnLoad(go);
			go.AddComponent<AdPlayer>().finished = () => {
				isShowing = false;
				Object.Destroy(go);
				if (callback != null) callback(ShowResult.Finished);
			};
		}

		// The ad being shown: counts unscaled game time, then answers.
		class AdPlayer : MonoBehaviour
		{
			public Action finished;
			float elapsed;

			void Update()
			{
				elapsed += Time.unscaledDeltaTime;
				if (elapsed >= adSeconds && finished != null) {
					Action done = finished;
					finished = null;
					done();
				}
			}
		}
	}
}
