// Stand-in for spine-unity's SkeletonGraphic, the UI version of SkeletonAnimation: a Graphic (colour for fades) with a Skeleton and an AnimationState.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : Graphic
	{
		public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
		public Skeleton Skeleton { get; } = new Skeleton();

		/// <summary>
		/// Unlike spine-unity, ignores timeScale and never applies the state to the skeleton.
		/// </summary>
		void Update() { AnimationState.Update(Time.deltaTime); }
	}
}
