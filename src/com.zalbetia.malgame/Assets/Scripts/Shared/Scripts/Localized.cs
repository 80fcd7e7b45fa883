/*
 * Wraps Localization lookups with a fallback and a format helper. Relative-time text is built from
 * the largest non-zero unit of a span, measured against Taipei-local now with milliseconds
 * truncated.
 */
using UnityEngine;
using System;
using SylaVo.Extensions;

public static class Localized
{
	public static string Text(string key)
	{
		return Localization.Get(key);
	}

	/// <summary>
	/// Returns defaultValue only for a missing key; the one-argument Text makes no existence check.
	/// </summary>
	public static string Text(string key, string defaultValue)
	{
		if (Localization.Exists(key)) {
			return Localization.Get(key);
		}
		return defaultValue;
	}

	public static string TextFormat(string key, params object[] args)
	{
		return string.Format(Localized.Text(key), args);
	}

	public static string AgoFromNow(DateTime past)
	{
		DateTime now = NxDateTime.TaipeiNow();
		now = now.TruncateMilliseconds();
		TimeSpan span = now - past;
		// Example: a span of 2 days 5 hours gives "2" plus the FR_40 text. A past time later than
		// now falls through to Seconds, which is then zero or negative.
		if (span.Days > 0) {
			return span.Days.ToString() + Localized.Text("FR_40"); 
		}
        else if (span.Hours > 0) {
			return span.Hours.ToString() + Localized.Text("FR_41");
		}
        else if (span.Minutes > 0) {
			return span.Minutes.ToString() + Localized.Text("FR_42");
		}
		return span.Seconds.ToString() + Localized.Text("FR_43");
	}

	public static string AgoFromNow(string pastDateTime)
	{
		return Localized.AgoFromNow(DateTime.Parse(pastDateTime));
	}

	public static string LeftFromNow(DateTime future)
	{
		DateTime now = NxDateTime.TaipeiNow();
		now = now.TruncateMilliseconds();
		TimeSpan span = future - now;
		if (span.Days > 0) {
			return span.Days.ToString() + Localized.Text("QU_11");
		}
        else if (span.Hours > 0) {
			return span.Hours.ToString() + Localized.Text("QU_13");
		}
        else if (span.Minutes > 0) {
			return span.Minutes.ToString() + Localized.Text("QU_15");
		}
		// With under one minute left, or once the future time has passed, the text is 0 with the
		// QU_15 suffix.
		return "0" + Localized.Text("QU_15");
	}
}
