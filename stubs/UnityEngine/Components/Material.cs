// Stand-in for Unity's UnityEngine.Material: holds its values only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// A list of pairs, so that Instantiate copies the values.
		List<(string name, float value)> floats = new List<(string name, float value)>();

		public Vector2 mainTextureOffset;

		public void SetFloat(string name, float value)
		{
			int i = floats.FindIndex(f => f.name == name);
			if (i >= 0) floats[i] = (name, value);
			else floats.Add((name, value));
		}

		public float GetFloat(string name) => floats.Find(f => f.name == name).value;
	}
}
