// The host's part of Unity's player: builds the scene that the editor would have saved from the game's
// own classes, runs Awake, Start and Update frames, and turns typed commands into pointer and keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host {
	/// <summary>Field types that are a part of their owner: one child object a part (or a button).</summary>
	static readonly Type[] partTypes = { typeof(Renderer), typeof(Collider), typeof(TextMesh), typeof(Transform), typeof(AudioSource), typeof(GameObject), typeof(Camera), typeof(ClickCheck), typeof(Shade), typeof(TowerTresure) };
	static readonly string[] suffixes = { "_cl", "_c", "_C", "_R", "Btn", "Col", "C", "R" };
	static readonly string[] prefixes = { "Click", "Col" };
	static readonly string[] girls = { "UIGirl", "UIGirl2", "EnemyGirl" };
	/// <summary>Frames run after a tap, a drag or a key so that what it started can settle.</summary>
	public const int Settle = 30;
	static readonly Dictionary<Type, Component> single = new Dictionary<Type, Component>();
	static readonly Dictionary<string, Girl> girlObjects = new Dictionary<string, Girl>();
	/// <summary>Exceptions thrown by the game's scripts; as in Unity, the frame goes on.</summary>
	public static readonly List<Exception> Errors = new List<Exception>();

	public static bool Quit { get { return Application.quit; } }

	/// <summary>Sets the save folder and the seed, then builds the scene and wakes it.</summary>
	public static void Start(string data, int? seed) {
		Application.persistentDataPath = data;
		System.IO.Directory.CreateDirectory(data);
		Application.quit = false;
		if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
		Build();
	}

	/// <summary>Destroys the scene there is and builds it afresh, as loading the level does.</summary>
	static void Build() {
		foreach (GameObject g in GameObject.all) g.destroyed = true;
		GameObject.all.Clear();
		MonoBehaviour.all.Clear();
		Animator.all.Clear();
		single.Clear();
		girlObjects.Clear();
		GameObject.building = true;
		new GameObject("UI Camera").AddComponent<Camera>();
		List<Type> types = typeof(MainSystem).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !partTypes.Contains(t) && t != typeof(Map) && t != typeof(Girl) && t != typeof(TextLoad)).OrderBy(t => t == typeof(MainSystem)).ToList();
		foreach (Type t in types) single[t] = new GameObject(t.Name).AddComponent(t);
		single[typeof(MainSystem)].gameObject.AddComponent<TextLoad>();
		foreach (string n in girls) girlObjects[n] = new GameObject(n).AddComponent<Girl>();
		girlObjects["EnemyGirl"].Enemy = true;
		foreach (Type t in types) Fill(single[t]);
		foreach (Girl g in girlObjects.Values) Fill(g);
		Control c = (Control)single[typeof(Control)];
		foreach (ClickCheck b in new[] { c.MainBtn, c.RightBtn, c.LeftBtn }) b.DrugBtn = true;
		c.MainBtn.transform.localPosition = new Vector3(0, -3.99f, 0);
		c.RightBtn.transform.localPosition = new Vector3(2.225f, 0, 0);
		c.LeftBtn.transform.localPosition = new Vector3(-2.225f, 0, 0);
		// The list rests one unit up; the list's collider sits on the first stone's cell.
		ItemList items = (ItemList)single[typeof(ItemList)];
		items.ListBase.localPosition = new Vector3(0, 1, 0);
		items.Click.transform.localPosition = new Vector3(-2, 3, 0);
		GameObject.building = false;
		foreach (MonoBehaviour m in MonoBehaviour.all.ToArray()) if (m.gameObject.inScene) Run(m, "Awake");
	}

	/// <summary>Sets every public field the editor would have set on one component.</summary>
	static void Fill(Component owner) {
		FieldInfo[] fields = owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
		List<string> parts = fields.Where(f => partTypes.Contains(f.FieldType)).Select(f => f.Name).ToList();
		Dictionary<string, string> group = parts.ToDictionary(n => n, n => Group(n, parts));
		// A lone button and a lone collider of one class are one object (the message box's).
		string[] buttons = Lone(fields, group, typeof(ClickCheck)), colliders = Lone(fields, group, typeof(Collider));
		if (buttons.Length == 1 && colliders.Length == 1) group[colliders[0]] = group[buttons[0]];
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
		foreach (FieldInfo f in fields) {
			Type t = f.FieldType;
			object value = null;
			if (t == typeof(Girl)) value = girlObjects[f.Name == "UILoveGirl" ? "EnemyGirl" : f.Name];
			else if (t == typeof(Map) || (t == typeof(GameObject) && f.Name.Contains("Pfab"))) {
				GameObject p = new GameObject(f.Name);
				p.inScene = false;
				value = t == typeof(Map) ? p.AddComponent<Map>() : p;
			} else if (partTypes.Contains(t)) {
				string key = group[f.Name];
				if (!made.TryGetValue(key, out GameObject g)) {
					// Named after its root field, or after its ClickCheck where that is what a player taps.
					string button = fields.Where(x => x.FieldType == typeof(ClickCheck) && group[x.Name] == key).Select(x => x.Name).FirstOrDefault();
					made[key] = g = new GameObject(owner.GetType().Name + "." + (button != null && (button.StartsWith("Click") || !parts.Contains(key)) ? button : parts.Contains(key) ? key : f.Name));
					g.transform.parent = owner.transform;
				}
				value = t == typeof(GameObject) ? g : (object)g.GetComponent(t);
				if (t == typeof(ClickCheck)) g.GetComponent<Collider>();
				if (t == typeof(Shade) || t == typeof(TowerTresure)) Fill((Component)value);
			} else if (single.TryGetValue(t, out Component one)) value = one;
			if (value != null) f.SetValue(owner, value);
		}
	}

	static string[] Lone(FieldInfo[] fields, Dictionary<string, string> group, Type type) {
		return fields.Where(f => f.FieldType == type && group.Values.Count(k => k == group[f.Name]) == 1).Select(f => f.Name).ToArray();
	}

	static string Stem(string n) {
		foreach (string s in suffixes) if (n.EndsWith(s) && n.Length > s.Length) return n.Substring(0, n.Length - s.Length);
		foreach (string p in prefixes) if (n.StartsWith(p)) return n.Substring(p.Length);
		return n;
	}

	/// <summary>The fields of one button (its renderer, collider and ClickCheck, named as Yes, YesC and
	/// YesBtn, YesBtn, YesBtn_c and YesBtn_cl, or Buy, ColBuy and ClickBuy) share the name of their root.</summary>
	static string Group(string n, List<string> parts) {
		if (parts.Any(p => p != n && Stem(p) == n)) return n;
		string s = Stem(n);
		if (s != n && (parts.Contains(s) || parts.Any(p => p != n && Stem(p) == s))) return parts.Contains(s) ? Group(s, parts) : s;
		return n;
	}

	static void Run(MonoBehaviour m, string method) {
		try { m.Call(method); } catch (TargetInvocationException e) {
			Errors.Add(e.InnerException);
			Console.Error.WriteLine(e.InnerException);
		}
	}

	/// <summary>One frame: Start for what has not started, then every Update in creation order.</summary>
	public static void Frame() {
		foreach (MonoBehaviour m in MonoBehaviour.all.ToArray()) if (m != null && m.gameObject.inScene && !m.started) { m.started = true; Run(m, "Start"); }
		foreach (MonoBehaviour m in MonoBehaviour.all.ToArray()) if (m != null && m.started) Run(m, "Update");
		Animator.TickAll();
		Input.down = Input.up = false;
		if (Application.level != null) { Application.level = null; Build(); }
	}

	public static void Frames(int n) { for (int i = 0; i < n && !Quit; i++) Frame(); }

	/// <summary>The scene object of a name: Class.field of the field that holds it, or a GameObject's
	/// name; n picks among several.</summary>
	public static GameObject Find(string name, int n = 0) {
		int dot = name.IndexOf('.');
		if (dot > 0) {
			Component owner = single.Values.Concat(girlObjects.Values).FirstOrDefault(c => c.GetType().Name == name.Substring(0, dot));
			FieldInfo f = owner?.GetType().GetField(name.Substring(dot + 1));
			object v = f?.GetValue(owner);
			if (v is GameObject g) return g;
			if (v is Component c) return c.gameObject;
		}
		List<GameObject> found = GameObject.all.Where(g => g.inScene && !g.destroyed && g.name == name).ToList();
		if (n >= found.Count) throw new ArgumentException("no object " + name + " " + n);
		return found[n];
	}

	static void Point(GameObject g, Vector3 world) {
		Physics.target = g;
		Input.mousePosition = world * Camera.Scale;
	}

	public static void Tap(string name, int n = 0) {
		GameObject g = Find(name, n);
		Point(g, g.transform.position);
		Input.down = true;
		Frame();
		Input.up = true;
		Frame();
		Frames(Settle);
	}

	public static void Drag(string name, float dx, float dy, int frames = 1) {
		GameObject g = Find(name);
		Point(g, g.transform.position);
		Input.down = true;
		Frame();
		Point(g, g.transform.position + new Vector3(dx, dy, 0));
		Frames(frames);
		Input.up = true;
		Frame();
		Frames(Settle);
	}

	public static void Key(KeyCode key) {
		Input.keys.Add(key);
		Frame();
		Input.keys.Remove(key);
		Frames(Settle);
	}

	/// <summary>What the screen shows: texts, what can be touched now, and the top bar's values.</summary>
	public static string Look() {
		List<string> lines = new List<string>();
		List<GameObject> scene = GameObject.all.Where(g => g.inScene && !g.destroyed).ToList();
		foreach (GameObject g in scene) {
			TextMesh t = (TextMesh)g.Find(typeof(TextMesh));
			if (t != null && t.text != string.Empty) lines.Add("text " + g.name + ": " + t.text.Replace("\n", " | "));
		}
		// Objects that share a name are told apart by N, as tap takes them.
		lines.Add("touch " + string.Join(", ", scene.Where(g => g.Find(typeof(Collider)) is Collider c && c.enabled).Select(g => {
			List<GameObject> same = scene.FindAll(x => x.name == g.name);
			return same.Count > 1 ? g.name + " " + same.IndexOf(g) : g.name;
		})));
		Save s = Save.data;
		lines.Add("top money " + s.money + ", AP " + s.player_ap + "/" + s.player_apmax + ", LV " + s.player_lv + "/" + s.player_lvmax + ", floor " + s.player_f_layer + ", position " + s.player_f_x + "," + s.player_f_y + ", facing " + s.player_f_rot);
		return string.Join("\n", lines);
	}
}
