/*
 * Provides small helpers: random ids, Unix-time seconds, hex colour parsing, linear remapping,
 * countdown text and random points in a rectangle.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Util {
	const string uidChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string GetNewUID(int length) {
		StringBuilder uid = new StringBuilder(length);
		for (int i = 0; i < length; i++) {
			// Random.Range with int arguments excludes the maximum, so each of the 62 characters
			// can be picked.
			uid.Append(uidChars[UnityEngine.Random.Range(0, uidChars.Length)]);
		}
		return uid.ToString();
	}

	public static double LocalTime() {
		// Returns seconds since the Unix epoch, taken in UTC, with fractions.
		return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	public static Color HexToColor(string hex) {
		float[] c = { 1f, 1f, 1f, 1f };
		// Reads pairs of hex digits as r, g, b, a; any missing pair stays 1. So "FF8000" gives (1,
		// 0.502, 0, 1) and a trailing odd digit is ignored. A leading '#' makes byte.Parse throw.
		for (int i = 0; i < 4 && i * 2 + 2 <= hex.Length; i++) {
			c[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
		}
		return new Color(c[0], c[1], c[2], c[3]);
	}

	public static float RemapBy0_100(float outA, float outB, float inA, float inB, float value) {
		// Maps linearly without clamping: 50 from 0..100 onto 10..20 gives 15. Equal inA and inB
		// give infinity or NaN.
		return outA + (outB - outA) * (value - inA) / (inB - inA);
	}

	public static void SecondsToCountdown(double seconds, Text label, string expiredText) {
		if (seconds <= 0) {
			label.text = expiredText;
			return;
		}
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		// Days appear only when there is at least one: 90061 s gives "1d 01:01:01".
		label.text = (t.Days > 0 ? t.Days + "d " : "") + string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
	}

	public static Vector3 RandomPointInRect(Vector3 position, Vector2 size) {
		// Range(-size, size)/2 keeps the point within half the size on each side, which makes a
		// rect of that size centred on position.
		return new Vector3(position.x + UnityEngine.Random.Range(-size.x, size.x) / 2f, position.y + UnityEngine.Random.Range(-size.y, size.y) / 2f, position.z);
	}
}
