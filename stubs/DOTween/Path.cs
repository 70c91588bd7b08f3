// Stand-in for DOTween's Path: the waypoints joined by straight segments, travelled at constant speed.
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
	/// <summary>
	/// Straight segments only, unlike DOTween's curved CatmullRom paths.
	/// </summary>
	public class Path
	{
		readonly Vector3[] points;
		readonly float[] lengths;

		public Path(Vector3 start, Vector3[] waypoints)
		{
			points = new Vector3[waypoints.Length + 1];
			points[0] = start;
			waypoints.CopyTo(points, 1);
			lengths = new float[points.Length];
			for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
		}

		// The point at the given share (0..1) of the path's length.
		public Vector3 Point(float share)
		{
			float d = Mathf.Clamp01(share) * lengths[lengths.Length - 1];
			int i = 1;
			while (i < points.Length - 1 && lengths[i] < d) i++;
			float seg = lengths[i] - lengths[i - 1];
			return i >= points.Length ? points[0] : Vector3.Lerp(points[i - 1], points[i], seg > 0 ? (d - lengths[i - 1]) / seg : 1f);
		}
	}
}
