// Part of the Unity engine stand-in (see the README). EngineDriver is the stand-in's own driver, for the host
// and the tests: it runs frames and does what the Unity player and editor would. Engine holds the one scene
// and calls the scripts' messages (Awake, OnEnable, Start, Update, ...) by name, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineDriver
	{
		static string dataPath;
		internal static Vector3? tap;
		internal static TouchPhase tapPhase;

		// A fresh scene, as when Unity loads one: every object gone (OnDisable, OnDestroy) but those kept by
		// DontDestroyOnLoad, time 0, nothing pending, PlayerPrefs reloaded.
		public static void NewScene() { Engine.NewScene(); }

		public static void Frame(float seconds) { Engine.Frame(seconds); }

		public static void Focus(bool focused)
		{
			foreach (MonoBehaviour mb in Engine.Behaviours())
				if (mb.isOn) Engine.Call(mb, "OnApplicationFocus", focused);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in Engine.Behaviours())
				if (mb.isOn) Engine.Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// Application.persistentDataPath; setting it loads PlayerPrefs from there.
		public static string PersistentDataPath
		{
			get
			{
				if (dataPath is null) PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");
				return dataPath;
			}
			set
			{
				dataPath = value;
				Directory.CreateDirectory(value);
				PlayerPrefs.Load();
			}
		}

		// The Android app's package name.
		public static string PackageName { get; set; }

		// Resources.Load(name) returns it.
		public static void RegisterPrefab(string name, Object prefab) { Engine.prefabs[name] = prefab; }

		// A new object outside the scene: neither it nor what is parented under it gets callbacks or is found.
		public static GameObject Prefab(string name) { return new GameObject(name) { isPrefab = true }; }

		// A touch at (x, y) during the next frame, also seen as the mouse button going up.
		public static void Tap(float x, float y) { tap = new Vector3(x, y, 0); tapPhase = TouchPhase.Ended; }

		// A finger resting at (x, y) during the next frame: the mouse button stays down.
		public static void Hold(float x, float y) { tap = new Vector3(x, y, 0); tapPhase = TouchPhase.Stationary; }
	}

	internal static class Engine
	{
		// An Invoke (routine null) or a coroutine waiting: it runs in a later frame, once Time.time reaches due.
		class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public float due;
			public int frame, epoch;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();	// the scene's and the prefabs'
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly List<Pending> pending = new List<Pending>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool inFrame;
		static int frame;

		internal static void NewScene()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent is null && !go.kept && !go.destroyed) Kill(go);
			prefabs.Clear();
			pending.Clear();
			doomed.Clear();
			Time.time = Time.deltaTime = 0;
			EngineDriver.tap = Input.tap = null;
			PlayerPrefs.Load();
		}

		internal static void Frame(float seconds)
		{
			inFrame = true;
			frame++;
			Time.deltaTime = seconds;
			Time.time += seconds;
			Input.tap = EngineDriver.tap;
			Input.phase = EngineDriver.tapPhase;
			EngineDriver.tap = null;
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour mb in all)
				if (mb.isOn && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in all)
				if (mb.isOn && mb.started) Call(mb, "Update");
			foreach (Pending p in pending.ToArray())
			{
				if (p.owner.destroyed || p.routine != null && p.epoch != p.owner.epoch)
					pending.Remove(p);
				else if (p.frame != frame && p.due <= Time.time)
				{
					pending.Remove(p);
					if (p.routine != null) Step(p);
					else if (!Call(p.owner, p.method))
						Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
				}
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.isOn) Call(mb, "OnGUI");
			Input.tap = null;
			inFrame = false;
			foreach (Object o in doomed.ToArray())
				Destroy(o);
			doomed.Clear();
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			var all = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) all.Add(mb);
			return all;
		}

		// The instance method of that name and arity, public or not, on the type or a base script.
		static MethodInfo Method(Type type, string name, int arity)
		{
			var key = (type, name, arity);
			if (!methods.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = type; found is null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						m => m.Name == name && m.GetParameters().Length == arity);
				methods[key] = found;
			}
			return found;
		}

		// Calls the script's method if it has one; as in Unity, an exception is logged and the game goes on.
		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name, args.Length);
			if (m is null) return false;
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
			return true;
		}

		// Brings the object and its children up to date after a change of active state or parent:
		// Awake when a component is first active, then OnEnable or OnDisable as its state changes.
		internal static void Sync(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (!mb.awoken && go.activeInHierarchy)
					{
						mb.awoken = true;
						Call(mb, "Awake");
					}
					SyncOn(mb, false);
				}
			foreach (Transform t in go.transform.children.ToArray())
				Sync(t.gameObject);
		}

		internal static void SyncOn(MonoBehaviour mb, bool dying)
		{
			bool inScene = !dying && !mb.destroyed && mb.gameObject.activeInHierarchy;
			if (!inScene) mb.epoch++;
			bool on = inScene && mb.awoken && mb.enabled;
			if (on == mb.isOn) return;
			mb.isOn = on;
			Call(mb, on ? "OnEnable" : "OnDisable");
		}

		internal static Component Add(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb && go.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				SyncOn(mb, false);
			}
			return c;
		}

		internal static void Collect(GameObject go, Type type, List<Component> found)
		{
			if (!go.activeInHierarchy) return;
			found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
			foreach (Transform t in go.transform.children)
				Collect(t.gameObject, type, found);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			pending.Add(new Pending { owner = owner, method = method, due = Time.time + delay, frame = frame });
		}

		// Runs the routine to its first yield at once, as Unity does.
		internal static void StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.gameObject.activeInHierarchy)
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
			else
				Step(new Pending { owner = mb, routine = routine, epoch = mb.epoch });
		}

		static void Step(Pending p)
		{
			bool more;
			try { more = p.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
			if (!more) return;
			var wait = p.routine.Current as WaitForSeconds;
			p.due = Time.time + (wait is null ? 0 : wait.seconds);
			p.frame = frame;
			pending.Add(p);
		}

		// Within a frame the object goes at the frame's end; outside one, at once.
		internal static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (inFrame)
			{
				if (!doomed.Contains(obj)) doomed.Add(obj);
			}
			else if (obj is GameObject go)
			{
				Kill(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c && !(c is Transform))
			{
				KillComponent(c);
				c.gameObject.components.Remove(c);
			}
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				KillComponent(c);
			foreach (Transform t in go.transform.children.ToArray())
				Kill(t.gameObject);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void KillComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				SyncOn(mb, true);
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// Clones the whole hierarchy with every field of every component but events; references into it point at the clones.
		internal static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject root = Clone(src, map);
			root.objName += "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!typeof(Delegate).IsAssignableFrom(f.FieldType))	// events are not serialized
								f.SetValue(pair.Value, Remap(f.GetValue(from), map));
			root.isPrefab = false;
			Sync(root);
			return map[original];
		}

		// A copy of the object and its children with blank components, kept out of the scene until filled.
		static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.objName) { isPrefab = true, active = src.active, layer = src.layer };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform t in src.transform.children)
				Clone(t.gameObject, map).transform.Attach(go.transform);
			return go;
		}

		// Lists and arrays are copied; references into the cloned hierarchy point at the clones.
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object clone) ? clone : value;
			if (value is Array a && a.Rank == 1)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
