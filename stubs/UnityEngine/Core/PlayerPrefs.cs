// Stand-in for UnityEngine's PlayerPrefs (no engine here): typed keys kept in the file PlayerPrefs.txt under Application.persistentDataPath, written at every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		// one line a key: "i|f|s <tab> key <tab> value", with \ tab and newlines escaped
		static Dictionary<string, object> values;

		internal static void Reset()
		{
			values = null;
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
				{
					return values;
				}
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3)
						{
							continue;
						}
						string key = Unescape(parts[1]);
						string value = Unescape(parts[2]);
						if (parts[0] == "i")
						{
							values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						}
						else if (parts[0] == "f")
						{
							values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						}
						else
						{
							values[key] = value;
						}
					}
				}
				return values;
			}
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in Values)
			{
				string kind = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string value = e.Value is float ? ((float)e.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(e.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		// a key of another type reads as the default, as in Unity
		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
	}
}
