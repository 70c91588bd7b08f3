/*
 * Replaces the entry list with one BlogEntry per element of a JSON array, each mapped field by
 * field through JsonUtility.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class BlogController : Singleton<BlogController> {
	public List<BlogEntry> entries = new List<BlogEntry>();

	public void LoadFromJSON(JSONNode blog) {
		entries.Clear();
		foreach (JSONNode item in blog.AsArray) {
			entries.Add(JsonUtility.FromJson<BlogEntry>(item.ToString()));
		}
	}
}
