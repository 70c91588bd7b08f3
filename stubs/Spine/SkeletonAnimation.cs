// Stand-in for spine-unity's SkeletonAnimation: a MonoBehaviour holding a Skeleton and an AnimationState that its Update advances.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		[NonSerialized] public Spine.AnimationState state = new Spine.AnimationState();
		[NonSerialized] public Skeleton skeleton = new Skeleton();

		public Spine.AnimationState AnimationState { get { return state; } }
		public Skeleton Skeleton { get { return skeleton; } }

		/// <summary>
		/// Unlike spine-unity, ignores timeScale and never applies the state to the skeleton.
		/// </summary>
		void Update() { state.Update(Time.deltaTime); }
	}
}
