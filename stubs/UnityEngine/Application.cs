// Stand-in for the Unity engine: scene loading, resources, screen and quality settings, logging.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isQuitting { get; internal set; }

		/// <summary>Removes every object not kept by DontDestroyOnLoad, then builds the scene registered under the name.</summary>
		public static void LoadLevel(string name)
		{
			EngineHost.LoadScene(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation(name);
			EngineHost.pendingLoads.Add(op);
			return op;
		}

		/// <summary>Records the request; the host decides what quitting means.</summary>
		public static void Quit()
		{
			isQuitting = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal readonly string sceneName;

		internal AsyncOperation(string sceneName)
		{
			this.sceneName = sceneName;
		}

		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>A prefab registered under the path, or null.</summary>
		public static Object Load(string path)
		{
			EngineHost.prefabs.TryGetValue(path, out GameObject prefab);
			return prefab;
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
			{
				// Any path gives an asset here, made empty on first use and reused after; Unity
				// returns null when nothing is at the path.
				string key = type.Name + ":" + path;
				if (!EngineHost.assets.TryGetValue(key, out Object asset))
				{
					asset = (Object)Activator.CreateInstance(type);
					asset.name = path.Substring(path.LastIndexOf('/') + 1);
					EngineHost.assets[key] = asset;
				}
				return asset;
			}
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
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
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}

		internal static void Reset()
		{
			SetResolution(1280, 720, false);
		}
	}

	public static class QualitySettings
	{
		private static int level = 3;

		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Mathf.Clamp(index, 0, names.Length - 1);
		}

		internal static void Reset()
		{
			level = 3;
		}
	}

	/// <summary>Logs errors and exceptions to standard error and keeps them in EngineHost.errors.</summary>
	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			EngineHost.errors.Add(Convert.ToString(message));
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
			EngineHost.errors.Add(exception.ToString());
		}

		/// <summary>
		/// Draws nothing; Unity draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
