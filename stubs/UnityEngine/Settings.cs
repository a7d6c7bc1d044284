// Stand-in for the Unity engine: time, input, quality, screen, player prefs and the system language.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
	}

	/// <summary>
	/// The axes stand for the mouse: GetAxis returns the value the host set.
	/// </summary>
	public static class Input
	{
		private static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();

		/// <summary>
		/// An axis name that was never set gives 0 here, whereas Unity throws for an axis that is
		/// not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return sAxes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static void SetAxis(string axisName, float value)
		{
			sAxes[axisName] = value;
		}
	}

	public enum ShadowResolution
	{
		Low,
		Medium,
		High,
		VeryHigh,
	}

	public static class QualitySettings
	{
		private static int sQualityLevel;

		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static ShadowResolution shadowResolution { get; set; }
		public static float shadowDistance { get; set; }

		public static int GetQualityLevel()
		{
			return sQualityLevel;
		}

		/// <summary>
		/// Only the index is stored here, whereas in Unity this call also switches antiAliasing,
		/// shadows and the other quality settings to that level's values.
		/// </summary>
		public static void SetQualityLevel(int index)
		{
			sQualityLevel = index;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		/// <summary>
		/// The display's modes, which the host sets.
		/// </summary>
		public static Resolution[] resolutions = new Resolution[0];

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; private set; }

		public static void SetResolution(int width, int height, bool fullScreen)
		{
			SetResolution(width, height, fullScreen, 0);
		}

		/// <summary>
		/// preferredRefreshRate is ignored here, whereas Unity uses it when choosing the display
		/// mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullScreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.fullScreen = fullScreen;
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value; }
		public static bool HasKey(string key) { return sValues.ContainsKey(key); }
		public static void DeleteAll() { sValues.Clear(); }

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return sValues.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}

	public enum SystemLanguage
	{
		ChineseSimplified,
		ChineseTraditional,
		English,
		Unknown,
	}

	public static class Application
	{
		/// <summary>
		/// Taken from the machine's UI culture.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				switch (culture.TwoLetterISOLanguageName)
				{
					case "zh":
						string name = culture.Name;
						bool traditional = name.Contains("Hant") || name.EndsWith("TW") || name.EndsWith("HK") || name.EndsWith("MO");
						return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "en":
						return SystemLanguage.English;
					default:
						return SystemLanguage.Unknown;
				}
			}
		}
	}
}
