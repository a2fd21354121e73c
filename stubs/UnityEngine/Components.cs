// Stand-in for the Unity engine: renderers, colliders, text, camera, audio and animator. There is no
// display, sound device or animation clip; each keeps the state the game sets and reads back, and a
// sound prints "play <object>" or "stop <object>" as it starts or stops.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material {
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = new Color(1, 1, 1);
		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}

	public class Renderer : Component {
		Material mat;
		public bool enabled = true;
		public Material material { get { return mat ?? (mat = new Material()); } }

		internal override Component CloneFor(GameObject owner) {
			Renderer r = (Renderer)base.CloneFor(owner);
			r.mat = null;
			return r;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}

	public class Camera : Component {
		/// <summary>Screen pixels per world unit.</summary>
		internal const float Scale = 100f;
		public float orthographicSize = 5f;
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x / Scale, p.y / Scale, p.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1)); }
	}

	public class AudioSource : Component {
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; Console.WriteLine("play " + gameObject.name); }
		public void Stop() { isPlaying = false; Console.WriteLine("stop " + gameObject.name); }
	}

	public struct AnimatorStateInfo {
		public int fullPathHash { get; internal set; }
		public bool IsName(string name) { return Animator.StringToHash("Base." + name) == fullPathHash || Animator.StringToHash(name) == fullPathHash; }
	}

	/// <summary>The state is the one whose flag was set true last, from the next frame; with no flag on
	/// it is Wait. A one-shot motion plays its OneShotFrames frames to the end and goes back to Wait.</summary>
	public class Animator : Component {
		internal static readonly List<Animator> all = new List<Animator>();
		internal const int OneShotFrames = 20;
		static readonly string[] oneShot = { "Attack", "Happy", "Surprise" };
		readonly List<string> on = new List<string>();
		string state = "Wait", request;
		int frames;

		public void SetBool(string name, bool value) {
			on.Remove(name);
			if (value) { on.Add(name); request = name; }
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			return new AnimatorStateInfo { fullPathHash = StringToHash("Base." + state) };
		}

		public static int StringToHash(string name) {
			unchecked {
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		/// <summary>Moves every animator one frame on; the host calls it after each frame's Updates.</summary>
		internal static void TickAll() {
			foreach (Animator a in all.ToArray()) if (!a.gameObject.destroyed) a.Tick();
		}

		void Tick() {
			frames++;
			if (request != null) { state = request; request = null; frames = 0; }
			else if (System.Array.IndexOf(oneShot, state) >= 0) { if (frames >= OneShotFrames) state = "Wait"; }
			else if (on.Count == 0) state = "Wait";
		}
	}
}
