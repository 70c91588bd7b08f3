// Stand-in for spine-unity's SkeletonGraphic, the UI version of SkeletonAnimation: a Graphic (colour for fades) with a Skeleton and an AnimationState.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : Graphic
	{
		[NonSerialized] Spine.AnimationState state;
		[NonSerialized] Skeleton skeleton;

		public float timeScale = 1f;

		public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }
		public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

		public void Initialize(bool overwrite)
		{
			if (state != null && !overwrite) return;
			skeleton = new Skeleton();
			state = new Spine.AnimationState();
		}

		void Update() { AnimationState.Update(Time.deltaTime * timeScale); }
	}
}
