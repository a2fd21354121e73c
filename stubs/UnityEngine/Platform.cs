// Stand-in for the Unity engine: pointer and keys, the pointer's ray, the application and the
// resources folder. The host (play/) sets the input each frame and names the object under the pointer.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum KeyCode { Escape, Home, Menu }
	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Input {
		internal static bool down, up;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Transform transform { get; internal set; }
	}

	public static class Physics {
		/// <summary>The object the host put under the pointer.</summary>
		internal static GameObject target;

		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			Collider c = target == null ? null : (Collider)target.Find(typeof(Collider));
			if (c == null || !c.enabled || !target.inScene) return false;
			hit.transform = target.transform;
			return true;
		}
	}

	public static class Application {
		internal static bool quit;
		internal static string level;
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get; internal set; } = ".";
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { quit = true; }
		public static void LoadLevel(string name) { level = name; }
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		/// <summary>Resources/path.txt beside the built game, or null.</summary>
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
