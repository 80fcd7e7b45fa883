/*
 * Static helpers that turn possibly null or empty strings into values, returning a caller-supplied
 * default instead of throwing. Each numeric and boolean converter follows the same path: null or
 * empty input returns the default at once, otherwise the type's TryParse runs, and a failed parse
 * also yields the default. When useWarning is true, both failure paths report through
 * GameHelper.Error, with failure(0) marking null or empty input and failure(1) marking text that
 * could not be parsed.
 */
using UnityEngine;


/// <summary>
/// String類汎用ヘルパー.
/// </summary>
public class StringHelper
{
	/// <summary>
	/// Value値がnullだったら規定値を返す.
	/// </summary>
	/// <param name="value">String value.</param>
	/// <param name="defaultValue">Default value.</param>
	public static string Safety(string value, string defaultValue = "")
	{
		// Only null is replaced; an empty string is returned unchanged, so Safety("", "x") gives
		// "".
		if(value == null) {
			return defaultValue;
		}
		return value;
	}


	/// <summary>
	/// Intに変換する.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="value">Value.</param>
	public static int IntValue(string value, int defaultValue, bool useWarning = false)
	{
		// nullの場合はエラー
		if(string.IsNullOrEmpty(value)) {
			if(useWarning) {
				GameHelper.Error("int.TryParse() failure(0).");
			}
			return defaultValue;
		}

		// 変換
		int intValue;
		// TryParse uses the current culture, accepts surrounding whitespace and a leading sign,
		// and fails on overflow, so "3000000000" and "12a" both fall back to defaultValue.
		bool isNumber = int.TryParse(value, out intValue);

		// 失敗したら警告出力
		if(!isNumber) {
			if(useWarning) {
				GameHelper.Error("int.TryParse() failure(1).");
			}
			// TryParse leaves intValue as 0 on failure, so the default has to be assigned here or
			// the caller would get 0.
			intValue = defaultValue;
		}
		return intValue;
	}


	/// <summary>
	/// Longに変換する.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="value">Value.</param>
	public static long LongValue(string value, long defaultValue, bool useWarning = false)
	{
		// nullの場合はエラー
		if(string.IsNullOrEmpty(value)) {
			if(useWarning) {
				GameHelper.Error("long.TryParse() failure(0).");
			}
			return defaultValue;
		}

		// 変換
		long longValue;
		bool isNumber = long.TryParse(value, out longValue);

		// 失敗したら警告出力
		if(!isNumber) {
			if(useWarning) {
				GameHelper.Error("long.TryParse() failure(1).");
			}
			longValue = defaultValue;
		}
		return longValue;
	}


	/// <summary>
	/// unsignedLongに変換する.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="value">Value.</param>
	public static ulong UlongValue(string value, ulong defaultValue, bool useWarning = false)
	{
		// nullの場合はエラー
		if(string.IsNullOrEmpty(value)) {
			if(useWarning) {
				GameHelper.Error("ulong.TryParse() failure(0).");
			}
			return defaultValue;
		}

		// 変換
		ulong ulongValue;
		// A negative string such as "-1" fails for ulong and returns defaultValue rather than
		// wrapping around.
		bool isNumber = ulong.TryParse(value, out ulongValue);

		// 失敗したら警告出力
		if(!isNumber) {
			if(useWarning) {
				GameHelper.Error("ulong.TryParse() failure(1).");
			}
			ulongValue = defaultValue;
		}
		return ulongValue;
	}


	/// <summary>
	/// Floatに変換する.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="value">Value.</param>
	public static float FloatValue(string value, float defaultValue, bool useWarning = false)
	{
		// nullの場合はエラー
		if(string.IsNullOrEmpty(value)) {
			if(useWarning) {
				GameHelper.Error("float.TryParse() failure(0).");
			}
			return defaultValue;
		}

		// 変換
		float floatValue;
		// The decimal separator comes from the current culture, so the same text can parse
		// differently on devices with other regional settings.
		bool isNumber = float.TryParse(value, out floatValue);

		// 失敗したら警告出力
		if(!isNumber) {
			if(useWarning) {
				GameHelper.Error("float.TryParse() failure(1).");
			}
			floatValue = defaultValue;
		}
		return floatValue;
	}


	/// <summary>
	/// Doubleに変換する.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="value">Value.</param>
	public static double DoubleValue(string value, double defaultValue, bool useWarning = false)
	{
		// nullの場合はエラー
		if(string.IsNullOrEmpty(value)) {
			if(useWarning) {
				GameHelper.Error("float.TryParse() failure(0).");
			}
			return defaultValue;
		}

		// 変換
		double doubleValue;
		bool isNumber = double.TryParse(value, out doubleValue);

		// 失敗したら警告出力
		if(!isNumber) {
			if(useWarning) {
				GameHelper.Error("double.TryParse() failure(1).");
			}
			doubleValue = defaultValue;
		}
		return doubleValue;
	}


	/// <summary>
	/// Booleanに変換する.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="value">Value.</param>
	public static bool BooleanValue(string value, bool defaultValue, bool useWarning = false)
	{
		// nullの場合はエラー
		if(string.IsNullOrEmpty(value)) {
			if(useWarning) {
				GameHelper.Error("bool.TryParse() failure(0).");
			}
			return defaultValue;
		}

		// 変換
		bool boolValue;
		// bool.TryParse accepts only "true" or "false" in any letter case, so "1" or "0" fall back
		// to defaultValue.
		bool isNumber = bool.TryParse(value, out boolValue);

		// 失敗したら警告出力
		if(!isNumber) {
			if(useWarning) {
				GameHelper.Error("bool.TryParse() failure(1).");
			}
			boolValue = defaultValue;
		}
		return boolValue;
	}
}
