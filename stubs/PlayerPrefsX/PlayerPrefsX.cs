// Replacement for PlayerPrefsX: bools, longs and int, string and bool arrays kept in PlayerPrefs.
// A bool is an int (1 or 0); a long is its decimal text; an array is one string under the same
// key, its items joined by SEPARATOR (bools as 1 and 0), so PlayerPrefs.GetString on that key
// reads the same text that the cloud save carries and restores.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
	public const char SEPARATOR = '|';

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue;
	}

	public static void SetLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static long GetLong(string key, long defaultValue)
	{
		long value;
		return long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetIntArray(string key, int[] values)
	{
		string[] items = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			items[i] = values[i].ToString(CultureInfo.InvariantCulture);
		}
		SetStringArray(key, items);
	}

	/// <summary>
	/// A missing key, or an item that is not a number, gives an empty array.
	/// </summary>
	public static int[] GetIntArray(string key)
	{
		string[] items = GetStringArray(key);
		int[] values = new int[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			if (!int.TryParse(items[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]))
			{
				return new int[0];
			}
		}
		return values;
	}

	public static void SetBoolArray(string key, bool[] values)
	{
		string[] items = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			items[i] = values[i] ? "1" : "0";
		}
		SetStringArray(key, items);
	}

	/// <summary>
	/// A missing key gives defaultSize items of defaultValue.
	/// </summary>
	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			bool[] defaults = new bool[defaultSize];
			for (int i = 0; i < defaultSize; i++)
			{
				defaults[i] = defaultValue;
			}
			return defaults;
		}

		string[] items = GetStringArray(key);
		bool[] values = new bool[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			values[i] = items[i] == "1";
		}
		return values;
	}

	public static void SetStringArray(string key, string[] values)
	{
		PlayerPrefs.SetString(key, string.Join(SEPARATOR, values));
	}

	/// <summary>
	/// A missing key or an empty string gives an empty array.
	/// </summary>
	public static string[] GetStringArray(string key)
	{
		string text = PlayerPrefs.GetString(key, string.Empty);
		if (text.Length == 0)
		{
			return new string[0];
		}
		return text.Split(SEPARATOR);
	}
}
