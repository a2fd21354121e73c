// Stand-in for the Unity engine: objects, components, game objects and transforms, kept in one scene
// in creation order. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public string name;

		internal virtual bool Dead { get { return destroyed; } }

		public static bool operator ==(Object a, Object b) {
			bool an = a is null || a.Dead, bn = b is null || b.Dead;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object b && this == b; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Clones a game object (or a component's game object, giving the clone's component)
		/// with its components and children; the clone is named "name(Clone)" and woken at once.</summary>
		public static T Instantiate<T>(T original) where T : Object {
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return (T)(Object)Clone(g, null, g.name + "(Clone)");
			if (original is Component c) return (T)(Object)Clone(c.gameObject, null, c.gameObject.name + "(Clone)").GetComponent(c.GetType());
			return (T)original.MemberwiseClone();
		}

		static GameObject Clone(GameObject g, Transform parent, string name) {
			GameObject n = new GameObject(name);
			n.transform.parent = parent;
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localEulerAngles = g.transform.localEulerAngles;
			n.transform.localScale = g.transform.localScale;
			foreach (Component c in g.components) n.Attach(c.CloneFor(n));
			foreach (Transform t in g.transform.children.ToArray()) Clone(t.gameObject, n.transform, t.gameObject.name);
			if (parent == null) n.Wake();
			return n;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal override bool Dead { get { return destroyed || (gameObject is object && gameObject.destroyed); } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		internal virtual Component CloneFor(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class MonoBehaviour : Component {
		internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		/// <summary>Calls Awake, Start or Update when the class declares it.</summary>
		internal void Call(string method) {
			string key = GetType().FullName + "." + method;
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			m?.Invoke(this, null);
		}

		// Unity copies a prefab's serialized (public) fields into the clone; the rest come from the
		// class's own initialisers.
		internal override Component CloneFor(GameObject owner) {
			// Only public value, string and Object fields are copied, and references are kept as
			// they are; Unity also copies serialized arrays and lists, and points references
			// inside the prefab at the clone's own objects.
			MonoBehaviour c = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(c, f.GetValue(this));
			c.gameObject = owner;
			c.name = owner.name;
			return c;
		}
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject>();
		/// <summary>While the host builds the scene, Awake waits until every field is set.</summary>
		internal static bool building;
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			transform.name = name;
			all.Add(this);
		}

		public static GameObject Find(string name) {
			return all.Find(g => g.inScene && !g.destroyed && g.name == name);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			// Awake is held back while building is set, unlike Unity, which calls it as the
			// component is added to an active object.
			if (inScene && !building && c is MonoBehaviour m) m.Call("Awake");
			return c;
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if (c is MonoBehaviour m) MonoBehaviour.all.Add(m);
			if (c is Animator a) Animator.all.Add(a);
		}

		internal void Wake() {
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour m) m.Call("Awake");
			foreach (Transform t in transform.children.ToArray()) t.gameObject.Wake();
		}

		internal Component Find(Type type) {
			if (type == typeof(Transform)) return transform;
			return components.Find(c => type.IsInstanceOfType(c));
		}

		/// <summary>
		/// Both overloads add a missing component where Unity would give null, so GetComponent here
		/// does not yield null.
		/// </summary>
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>The scene that would have put components on this object is not written, so a
		/// missing component is added.</summary>
		public Component GetComponent(Type type) { return Find(type) ?? AddComponent(type); }
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		Vector3 euler;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentT; }
			set {
				if (parentT != null) parentT.children.Remove(this);
				// The local position is kept, so the world position moves, unlike Unity, where
				// setting parent keeps the world position.
				parentT = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 position {
			// Parent rotation and scale are ignored here, unlike Unity.
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Vector3 localEulerAngles {
			get { return euler; }
			set { euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}

		public Vector3 eulerAngles {
			get { return parentT == null ? euler : new Vector3(Wrap(parentT.eulerAngles.x + euler.x), Wrap(parentT.eulerAngles.y + euler.y), Wrap(parentT.eulerAngles.z + euler.z)); }
			set { localEulerAngles = parentT == null ? value : value - parentT.eulerAngles; }
		}

		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

		/// <summary>The child at a '/' path; a child the prefab would have held is created.</summary>
		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform c = t.children.Find(x => x.gameObject.name == part);
				// Unity gives null for a missing child.
				if (c == null) {
					GameObject g = new GameObject(part);
					g.inScene = gameObject.inScene;
					g.transform.parent = t;
					c = g.transform;
				}
				t = c;
			}
			return t;
		}
	}
}
