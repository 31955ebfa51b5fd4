// Stand-ins for the engine's static services (the engine is not here): Time, Debug, Application, Input,
// Resources, AssetBundle, JsonUtility, SceneManager, QualitySettings, Screen, Cursor, LayerMask, Gizmos, attributes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		static bool s_inFixed;
		static float s_deltaTime;
		public static float time { get; private set; }
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get { return Engine.FrameCount; } }

		internal static void Advance(float frame)
		{
			s_deltaTime = frame * timeScale;
			time += s_deltaTime;
			unscaledDeltaTime = frame;
			unscaledTime += frame;
			// This stub adds the same frame length the host passes in, so realtimeSinceStartup
			// follows the simulated frames; in Unity it is the real time since the player started.
			realtimeSinceStartup += frame;
		}
		internal static void InFixedStep(bool on) { s_inFixed = on; }
		internal static void Reset() { time = unscaledTime = realtimeSinceStartup = s_deltaTime = unscaledDeltaTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Japanese, Russian }

	public static class Application
	{
		/// <summary>The folder the host chooses for saves and settings.</summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
		public static string streamingAssetsPath { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// This stub always reports focus; Unity reports whether the player window actually has it.
		/// </summary>
		public static bool isFocused { get { return true; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Resources
	{
		/// <summary>
		/// This stub gives null for every path; Unity loads the asset from a Resources folder.
		/// </summary>
		public static Object Load(string path) { return null; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// No bundles are shipped: a load finds no file and gives no bundle.
	public class AssetBundle : Object
	{
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { isDone = true }; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public string[] GetAllScenePaths() { return new string[0]; }
		public Object LoadAsset(string name) { return null; }
	}
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = new FieldResolver() };
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), s_options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_options); }

		// Public fields and [SerializeField] private fields, as the engine's serializer takes them.
		class FieldResolver : System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
		{
			public override System.Text.Json.Serialization.Metadata.JsonTypeInfo GetTypeInfo(Type type, JsonSerializerOptions options)
			{
				var info = base.GetTypeInfo(type, options);
				if (info.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object) return info;
				info.Properties.Clear();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Serialization.IsSerialized(f)) continue;
						var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
						FieldInfo field = f;
						p.Get = o => field.GetValue(o);
						p.Set = (o, v) => field.SetValue(o, v);
						info.Properties.Add(p);
					}
				return info;
			}
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static float shadowDistance { get; set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public struct LayerMask
	{
		static readonly List<string> s_layers = new List<string> { "Default" };
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				// This stub adds an unknown name as a new layer and sets its bit, in first-asked
				// order. Unity sets bits only for layers defined in the project settings and
				// ignores unknown names.
				if (!s_layers.Contains(n)) s_layers.Add(n);
				mask |= 1 << s_layers.IndexOf(n);
			}
			return mask;
		}
	}

	// Drawing gizmos does nothing here: there is no editor view.
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene
	{
		public string name { get; internal set; }
	}
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveSceneName }; }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestScene(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName); }
		/// <summary>
		/// This stub ignores the mode, so Additive loads the same way as Single; in Unity, Additive
		/// keeps the scenes already loaded.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestScene(sceneName); }
	}
}
