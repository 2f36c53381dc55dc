// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. Debug, Random and PlayerPrefs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message ?? "Null"));
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Random
	{
		internal const int Seed = 12345;
		internal static System.Random rng = new System.Random(Seed);

		public static float value => (float)rng.NextDouble();
		/// <summary>An int from min up to but not including max (min when max &lt;= min).</summary>
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}

	/// <summary>Preferences kept in memory only; EngineHost.Reset clears them.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static void SetFloat(string key, float value) => values[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static void SetInt(string key, int value) => values[key] = value;
	}
}

namespace UnityEngine.UI
{
	/// <summary>Keeps the namespace present; the scripts only import it.</summary>
	internal static class Placeholder { }
}
