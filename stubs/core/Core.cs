// Stand-in for the maker's core framework (CoreComponentBehaviour, pumpkin.analytics, pumpkin.core,
// pumpkin.core.serialization.json, pumpkin.core.resources): only what the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Its Start runs the subclass's OnStart, then the coroutine OnComponentStart.
/// </summary>
public class CoreComponentBehaviour : MonoBehaviour
{
	public string configSectionName;

	void Start()
	{
		OnStart();
		StartCoroutine(OnComponentStart());
	}

	protected virtual void OnStart()
	{
	}

	public virtual IEnumerator OnComponentStart()
	{
		yield break;
	}
}

namespace pumpkin.analytics
{
	public interface IAnalyticsImplementation
	{
		void track(string trackId, Dictionary<string, object> data);
	}

	public static class Analytics
	{
		public static IAnalyticsImplementation implementation;
	}
}

namespace pumpkin.core
{
	public static class CoreApplication
	{
		/// <summary>
		/// Pairs of key and value into a dictionary.
		/// </summary>
		public static Dictionary<string, object> Hash(params object[] keyValues)
		{
			var hash = new Dictionary<string, object>();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
				hash[(string)keyValues[i]] = keyValues[i + 1];
			return hash;
		}
	}

	public static class UUID
	{
		/// <summary>
		/// This device's id; it can change.
		/// </summary>
		public static string uuid = Guid.NewGuid().ToString("N");
	}
}

namespace pumpkin.core.serialization.json
{
	public static class JSON
	{
		public static string encode(object value)
		{
			return System.Text.Json.JsonSerializer.Serialize(value);
		}
	}
}

namespace pumpkin.core.resources
{
	public static class CoreResources
	{
		/// <summary>
		/// The bytes of Resources/path beside the program; null when missing.
		/// </summary>
		public static object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			return type == typeof(byte[]) && File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
	}
}
