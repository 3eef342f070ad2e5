// Stands in for the Unity engine: the host's side (not Unity API) - scene loading, the frame loop, input, messages, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static bool loading;
		internal static int frame;
		internal static double time;
		internal static int screenW = 480, screenH = 800;
		internal static Touch? touch;
		internal static Vector2 mousePos;
		internal static bool mouseDown;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static string DeviceModel = "Stand-in Android phone";
		public static string PersistentDataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "game-data");
		public static Dictionary<string, int> Layers = new Dictionary<string, int> { { "Default", 0 } };
		public static float FixedDeltaTime = 1 / 30f;
		public static bool Quit;
		public static List<string> OpenedUrls = new List<string>();
		public static List<string> Log = new List<string>();
		public static List<Exception> Exceptions = new List<Exception>();
		public static Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static IEnumerable<GameObject> AllObjects { get { return objects.ToArray(); } }

		public static void Reset()
		{
			foreach (var go in objects.ToArray()) DestroyObj(go);
			objects.Clear(); routines.Clear(); keys.Clear(); pendingKeys.Clear();
			loading = false; frame = 0; time = 0; touch = null; mousePos = Vector2.zero; mouseDown = false; Quit = false;
			OpenedUrls.Clear(); Log.Clear(); Exceptions.Clear(); Scores.Clear();
			Layers = new Dictionary<string, int> { { "Default", 0 } };
			PlayerPrefs.loadedFrom = null;
			DeviceModel = "Stand-in Android phone";
		}
		public static void SetScreen(int w, int h) { screenW = w; screenH = h; }

		public static void LoadScene(Action build)
		{
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (var go in objects.ToArray())
				foreach (var c in go.comps.ToArray())
					if (c is MonoBehaviour mb && !mb.awoken && go.activeInHierarchy) Wake(mb);
		}

		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames; f++)
			{
				frame++;
				keys = pendingKeys; pendingKeys = new HashSet<KeyCode>();
				foreach (var mb in Live())
					if (!mb.started && Alive(mb)) { mb.started = true; var r = Call(mb, "Start") as IEnumerator; if (r != null) StartCoroutine(mb, r); }
				foreach (var mb in Live()) if (mb.started) Call(mb, "Update");
				Resume(false);
				foreach (var mb in Live()) if (mb.started) Call(mb, "LateUpdate");
				Resume(true);
				// Each frame advances time by exactly FixedDeltaTime and FixedUpdate is never
				// called, while in Unity frame lengths vary and FixedUpdate runs on its own fixed
				// step.
				time += FixedDeltaTime;
				keys.Clear(); mouseDown = false;
				if (touch.HasValue) { var t = touch.Value; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touch = t; }
			}
		}

		public static void Wait(float seconds, bool realTime = false)
		{
			int n = (int)Math.Ceiling(seconds / FixedDeltaTime - 1e-4);
			for (int i = 0; i < n; i++) { Step(); if (realTime) Thread.Sleep((int)Math.Ceiling(FixedDeltaTime * 1000)); }
		}

		public static void Pause() { foreach (var mb in Live()) Call(mb, "OnApplicationPause", true); }
		public static void Resume() { foreach (var mb in Live()) Call(mb, "OnApplicationPause", false); }

		public static void TouchDown(Vector2 screenPos)
		{
			touch = new Touch { fingerId = 0, position = screenPos, tapCount = 1, phase = TouchPhase.Began, deltaTime = FixedDeltaTime };
			mouseDown = true; mousePos = screenPos;
		}
		public static void TouchMove(Vector2 screenPos)
		{
			if (!touch.HasValue) return;
			var t = touch.Value;
			t.deltaPosition += screenPos - t.position;
			t.position = mousePos = screenPos;
			if (t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
			touch = t;
		}
		public static void TouchUp() { touch = null; }
		public static void PressKey(KeyCode k) { pendingKeys.Add(k); }

		// enabled MonoBehaviours of active objects, in creation order
		static List<MonoBehaviour> Live()
		{
			var l = new List<MonoBehaviour>();
			foreach (var go in objects)
				if (go.activeInHierarchy)
					foreach (var c in go.comps) if (c is MonoBehaviour mb && mb.en && mb.awoken) l.Add(mb);
			return l;
		}
		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.en && mb.go.activeInHierarchy; }

		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Find(Type type, string name, int args)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name, args), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
			return methods[(type, name, args)] = m;
		}

		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			if (name != "Awake" && !Alive(mb)) return null;
			var m = Find(mb.GetType(), name, args.Length);
			return m == null ? null : Invoke(mb, m, args);
		}
		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
		}
		static void Fail(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.en && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		/// <summary>
		/// Deactivation here only drops the object's coroutines, with no OnDisable call, which
		/// Unity makes on each enabled behaviour of an object going inactive.
		/// </summary>
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (!go.destroyed)
			{
				if (nowActive && !loading)
				{
					foreach (var c in go.comps.ToArray())
						if (c is MonoBehaviour mb && go.activeInHierarchy)
						{
							if (!mb.awoken) Wake(mb);
							else if (mb.en) Call(mb, "OnEnable");
						}
				}
				else if (!nowActive) routines.RemoveAll(r => r.owner.go == go);
			}
			foreach (var ch in go.transform.children.ToArray())
				if (ch.go.self) ActivationChanged(ch.go, nowActive);
		}

		internal static Component AddComponent(GameObject go, Type type, bool wake)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { rc.m_Type0, rc.m_Type1 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t, wake);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.comps.Add(c);
			if (wake && c is MonoBehaviour mb && go.activeInHierarchy && !loading) Wake(mb);
			return c;
		}

		/// <summary>
		/// Only a method with exactly one parameter is found, and a message nobody receives is
		/// dropped silently; Unity's SendMessage also reaches a parameterless method and by default
		/// logs an error when there is no receiver.
		/// </summary>
		internal static void Send(GameObject go, string name, object value)
		{
			if (go.activeInHierarchy)
				foreach (var c in go.comps.ToArray())
				{
					if (!(c is MonoBehaviour mb)) continue;
					var m = Find(mb.GetType(), name, 1);
					if (m != null) Invoke(mb, m, new[] { value });
				}
		}

		/// <summary>
		/// Removal takes effect at once and neither OnDisable nor OnDestroy is called; Unity calls
		/// both when it destroys an active, enabled behaviour.
		/// </summary>
		internal static void DestroyObj(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (var ch in go.transform.children.ToArray()) DestroyObj(ch.go);
				if (go.transform.par != null) go.transform.par.children.Remove(go.transform);
				foreach (var c in go.comps) c.destroyed = true;
				objects.Remove(go);
				routines.RemoveAll(r => r.owner.go == go);
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				c.go.comps.Remove(c);
				routines.RemoveAll(r => r.owner == c);
			}
			o.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			var co = new Coroutine { owner = mb, routine = routine };
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Fail(e); more = false; }
			if (!more || co.owner.destroyed || !co.owner.go.activeInHierarchy) { routines.Remove(co); return; }
			co.wait = co.routine.Current;
			co.frame = frame;
			if (co.wait is WaitForSeconds ws) co.until = time + ws.seconds;
			if (!routines.Contains(co)) routines.Add(co);
		}
		/// <summary>
		/// Only WaitForSeconds and WaitForEndOfFrame are told apart: any other yielded value, a
		/// nested coroutine included, resumes on the next frame, where Unity waits for a yielded
		/// coroutine to finish.
		/// </summary>
		static void Resume(bool endOfFrame)
		{
			foreach (var co in routines.ToArray())
			{
				if (!routines.Contains(co) || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && co.frame >= frame || co.wait is WaitForSeconds && time < co.until - 1e-5) continue;
				Advance(co);
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var src = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			foreach (var kv in map)
				if (kv.Key is Component from && !(from is Transform)) CopyFields(from, (Component)kv.Value, from.GetType(), map);
			if (!loading) Wake(copy);
			return copy;
		}
		static void Wake(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb && !mb.awoken && go.activeInHierarchy) Wake(mb);
			foreach (var ch in go.transform.children.ToArray()) Wake(ch.go);
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer };
			go.self = src.self;
			map[src] = go;
			var t = go.transform;
			map[src.transform] = t;
			t.par = parent;
			if (parent != null) parent.children.Add(t);
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			foreach (var c in src.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go; n.en = c.en;
				go.comps.Add(n);
				map[c] = n;
			}
			foreach (var ch in src.transform.children) CloneTree(ch.go, t, map);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			bool engine = type.Assembly == typeof(Host).Assembly;
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v;
					if (CopyValue(f.GetValue(from), f.FieldType, map, engine, out v)) f.SetValue(to, v);
				}
		}
		/// <summary>
		/// In scripts, reference fields other than engine objects and arrays, such as a List or a
		/// serializable class, are not copied and keep the clone's own initial value; Unity's
		/// Instantiate copies both.
		/// </summary>
		static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, bool engine, out object result)
		{
			result = v;
			if (v is Object uo) { Object m; if (map.TryGetValue(uo, out m)) result = m; return true; }
			if (v == null || type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (type.IsValueType) return true;
			if (v is Array a)
			{
				var et = type.GetElementType();
				var n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (!CopyValue(a.GetValue(i), et, map, engine, out e)) return false; n.SetValue(e, i); }
				result = n; return true;
			}
			return engine;
		}
	}
}
