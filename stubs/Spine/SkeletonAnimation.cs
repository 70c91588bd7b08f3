// Stand-in for spine-unity's SkeletonAnimation: a MonoBehaviour holding a Skeleton and an AnimationState that its Update advances.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		[NonSerialized] public Spine.AnimationState state;
		[NonSerialized] public Skeleton skeleton;

		// The inspector's starting animation on track 0.
		public string AnimationName;
		public bool loop;
		public float timeScale = 1f;

		public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }
		public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

		public void Initialize(bool overwrite)
		{
			if (state != null && !overwrite) return;
			skeleton = new Skeleton();
			state = new Spine.AnimationState();
			if (!string.IsNullOrEmpty(AnimationName)) state.SetAnimation(0, AnimationName, loop);
		}

		void Awake() { Initialize(false); }

		void Update() { AnimationState.Update(Time.deltaTime * timeScale); }
	}
}
