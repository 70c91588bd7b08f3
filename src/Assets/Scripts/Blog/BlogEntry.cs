/*
 * Serializable blog post with title and text for each language, plus likes.
 */
using System;

[Serializable]
public class BlogEntry {
	public int id;
	public string titleES, titleEN, textES, textEN;
	public string publishDate;
	public string imageURL;
	public int likes;
	public int liked;
}
