// Stand-in for the Unity engine's player loop, scene loading, time and resources (not the engine).
// The host registers a builder for each scene; the loop plays frames at a fixed time step, so runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static string sceneName;
		public static bool quit;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static string levelToLoad;
		static List<(float due, Object owner, Action action)> timers = new List<(float, Object, Action)>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static bool building;
		static int frame;

		public static void AddScene(string name, Action build) { scenes[name] = build; }

		// Keeps a prefab out of the scene, as Unity keeps prefab assets: it never wakes and is never found.
		public static void Prefab(GameObject prefab) { objects.Remove(prefab); }

		// Runs the action after the delay in game time; never once its owner is destroyed.
		public static void After(float delay, Action action, Object owner = null)
		{
			timers.Add((Time.time + delay, owner, action));
		}

		public static void Play(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / frameTime) && !quit; i++)
				Step();
		}

		public static void Step()
		{
			Time.time = ++frame * frameTime;
			foreach (var script in Scripts().Where(s => !s.started).ToArray())
			{
				script.started = true;
				Call(script, "Start");
			}
			foreach (var script in Scripts().ToArray())
				if (!script.destroyed && script.gameObject.activeInHierarchy)
					Call(script, "Update");
			var due = timers.Where(t => t.due <= Time.time + 0.001f).OrderBy(t => t.due).ToList();
			timers.RemoveAll(due.Contains);
			foreach (var timer in due)
				if (ReferenceEquals(timer.owner, null) || !timer.owner.destroyed)
					timer.action();
			Input.EndFrame();
			if (levelToLoad != null)
				Load();
			foreach (var obj in doomed.ToList())
				Destroy(obj);
			doomed.Clear();
		}

		// Destroys every object that DontDestroyOnLoad does not keep, builds the scene, then wakes its scripts.
		static void Load()
		{
			sceneName = levelToLoad;
			levelToLoad = null;
			foreach (var obj in objects.Where(o => !o.keep).ToArray())
				Destroy(obj);
			int first = objects.Count;
			building = true;
			scenes[sceneName]();
			building = false;
			foreach (var obj in objects.Skip(first).ToArray())
				foreach (var component in obj.components.ToArray())
					Wake(component);
		}

		// For the tests: every object, kept or not, and every timer goes.
		public static void Reset()
		{
			foreach (var obj in objects.ToArray())
				Destroy(obj);
			timers.Clear();
			doomed.Clear();
			levelToLoad = null;
			quit = false;
		}

		internal static void Wake(Component component)
		{
			if (!building)
				Call(component, "Awake");
		}

		internal static void Destroy(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				objects.Remove(go);
				foreach (var child in go.transform.children)
					Destroy(child.gameObject);
				foreach (var component in go.components.ToArray())
					Destroy(component);
			}
			else if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				Call(component, "OnDestroy");
			}
			obj.destroyed = true;
		}

		// As Unity does, an error in a script is printed and the game plays on.
		internal static void Call(object target, string method)
		{
			var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}

		internal static IEnumerable<GameObject> Active() { return objects.Where(o => o.activeInHierarchy); }

		internal static IEnumerable<Component> Components() { return Active().SelectMany(o => o.components); }

		static IEnumerable<MonoBehaviour> Scripts() { return Components().OfType<MonoBehaviour>(); }
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }

		public static void Quit() { Engine.quit = true; }
	}

	public static class Time
	{
		public static float time;

		public static float deltaTime { get { return Engine.frameTime; } }
	}

	public static class Random
	{
		static System.Random random = new System.Random(1);

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// The file of that name in src/Resources/: a .txt file's text, else a sound clip.
		public static Object Load(string path)
		{
			var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"))
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path);
			if (file == null)
				return null;
			if (file.EndsWith(".txt"))
				return new TextAsset { name = path, text = File.ReadAllText(file) };
			return new AudioClip { name = path };
		}
	}
}
