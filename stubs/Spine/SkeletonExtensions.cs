// Stand-in for spine-unity's SkeletonExtensions: a bone's world position (bones sit at the skeleton's origin here).
using UnityEngine;

namespace Spine.Unity
{
	public static class SkeletonExtensions
	{
		public static Vector3 GetWorldPosition(this Bone bone, Transform spineGameObjectTransform) { return spineGameObjectTransform.position; }
	}
}
