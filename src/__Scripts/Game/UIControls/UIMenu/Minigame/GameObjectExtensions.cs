using UnityEngine;

public static class GameObjectExtensions {
	// A descendant with that name, inactive ones too.
	public static GameObject FindObject(this GameObject parent, string name) {
		foreach (Transform child in parent.transform) {
			if (child.name == name) {
				return child.gameObject;
			}
			GameObject found = child.gameObject.FindObject(name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
