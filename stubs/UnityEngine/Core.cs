// Stands in for Unity's engine (only what the project calls): objects, components, transforms, life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		[NonSerialized] internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(b, null)) return a.destroyed;
			if (ReferenceEquals(a, null)) return b.destroyed;
			return false;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object =>
			Engine.Instantiate(original, parent, worldPositionStays);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		/// <summary>
		/// Only components are collected, so asking for GameObject yields an empty array in this
		/// stub, whereas Unity returns the active game objects themselves.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t) found.Add(t);
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool asset, keep;
		internal bool active = true;
		public Transform transform { get; internal set; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; ; t = t.parent)
				{
					GameObject g = t.gameObject;
					if (!g.active || g.destroyed) return false;
					if (t.parent == null) return !g.asset;
				}
			}
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			Engine.objects.Add(this);
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (Engine.defer > 0) return;
			if (!was && now) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
				return transform is RectTransform r ? r : transform.ToRect();
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				if (Engine.Messages(type).runs) Engine.updaters.Add(mb);
				if (Engine.defer == 0 && activeInHierarchy) Engine.Wake(mb);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components)
				if (c is T x) list.Add(x);
			foreach (Transform child in t.children) Collect(child, list, includeInactive);
		}
		/// <summary>
		/// Parents are searched whether or not they are active in this stub, whereas Unity's
		/// GetComponentInParent without includeInactive skips inactive game objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public void SendMessage(string methodName) => Engine.SendMessage(gameObject, methodName);
	}

	public class Transform : Component
	{
		[NonSerialized] Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform t = _parent; t != null; t = t._parent) s = Vector3.Scale(s, t.localScale);
				return s;
			}
		}
		float WorldAngle() { float z = 0; for (Transform t = this; t != null; t = t._parent) z += t.localEulerAngles.z; return z; }
		static Vector3 Rotate(Vector3 p, float degrees)
		{
			if (degrees == 0f) return p;
			float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			return new Vector3(p.x * c - p.y * s, p.x * s + p.y * c, p.z);
		}
		/// <summary>Local to world; rotation about z only (the project is 2D).</summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t._parent)
				p = t.localPosition + Rotate(Vector3.Scale(t.localScale, p), t.localEulerAngles.z);
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			p = Rotate(p - localPosition, -localEulerAngles.z);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 pos = position, scale = lossyScale;
			float angle = WorldAngle();
			bool was = gameObject.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				localEulerAngles.z += angle - WorldAngle();
				position = pos;
			}
			bool now = gameObject.activeInHierarchy;
			if (Engine.defer > 0) return;
			if (!was && now) Engine.Activate(gameObject);
			else if (was && !now) Engine.Deactivate(gameObject);
		}
		internal void AttachRaw(Transform p) { _parent = p; p.children.Add(this); }

		/// <summary>Child by name; inactive children too.</summary>
		public Transform FindChild(string name) => children.Find(c => c.name == name);

		internal RectTransform ToRect()
		{
			var r = new RectTransform { gameObject = gameObject, localPosition = localPosition, localScale = localScale, localEulerAngles = localEulerAngles };
			r._parent = _parent;
			if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = r;
			r.children = children;
			foreach (Transform c in children) c._parent = r;
			gameObject.components[0] = r;
			gameObject.transform = r;
			destroyed = true;
			return r;
		}
	}

	/// <summary>Pivot at the centre.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public void GetWorldCorners(Vector3[] corners)
		{
			float w = sizeDelta.x / 2f, h = sizeDelta.y / 2f;
			corners[0] = TransformPoint(new Vector3(-w, -h));
			corners[1] = TransformPoint(new Vector3(-w, h));
			corners[2] = TransformPoint(new Vector3(w, h));
			corners[3] = TransformPoint(new Vector3(w, -h));
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set { if (_enabled != value) { _enabled = value; EnabledChanged(); } }
		}
		public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
		internal virtual void EnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnabled;
		[NonSerialized] internal Action update;
		[NonSerialized] internal List<Coroutine> routines;

		internal override void EnabledChanged()
		{
			if (Engine.defer > 0 || !awoken || !gameObject.activeInHierarchy) return;
			if (enabled) Engine.Wake(this);
			else Engine.Sleep(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}
		public void StopAllCoroutines()
		{
			if (routines == null) return;
			foreach (Coroutine c in routines) c.done = true;
			routines.Clear();
		}
		public void Invoke(string methodName, float time)
		{
			MethodInfo m = Engine.Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			Engine.AddTimer(this, time, () => m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int lastFrame;
		internal float until;
		internal Coroutine waitFor, waiter;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	/// <summary>The engine's bookkeeping: live objects, the life cycle, coroutines, timers and cloning.</summary>
	static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> updaters = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Timer> timers = new List<Timer>();
		/// <summary>While above 0 (a scene build or a clone under way) the life cycle waits.</summary>
		internal static int defer;

		internal sealed class Timer { public Component owner; public float due; public Action act; public bool done; }
		internal sealed class Msgs { public MethodInfo awake, onEnable, start, update, onDisable, onDestroy; public bool runs; }
		static readonly Dictionary<Type, Msgs> msgs = new Dictionary<Type, Msgs>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>A parameterless method by name, private or public, as Unity finds messages.</summary>
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}
		internal static Msgs Messages(Type t)
		{
			if (msgs.TryGetValue(t, out Msgs m)) return m;
			m = new Msgs { awake = Method(t, "Awake"), onEnable = Method(t, "OnEnable"), start = Method(t, "Start"), update = Method(t, "Update"), onDisable = Method(t, "OnDisable"), onDestroy = Method(t, "OnDestroy") };
			m.runs = m.start != null || m.update != null;
			return msgs[t] = m;
		}
		static object Call(MonoBehaviour mb, MethodInfo m) => m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);

		internal static void Wake(MonoBehaviour mb)
		{
			Msgs m = Messages(mb.GetType());
			if (!mb.awoken) { mb.awoken = true; Call(mb, m.awake); }
			if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, m.onEnable); }
		}
		internal static void Sleep(MonoBehaviour mb)
		{
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			Call(mb, Messages(mb.GetType()).onDisable);
		}
		/// <summary>Awake and OnEnable for an object that became active, then its active children.</summary>
		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			List<Component> cs = go.components;
			for (int i = 0; i < cs.Count; i++)
				if (cs[i] is MonoBehaviour mb) Wake(mb);
			List<Transform> ch = go.transform.children;
			for (int i = 0; i < ch.Count; i++)
				if (ch[i].gameObject.activeSelf) Activate(ch[i].gameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) { Sleep(mb); mb.StopAllCoroutines(); }
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf) Deactivate(t.gameObject);
		}
		/// <summary>Awake/OnEnable for every active object not yet woken, in creation order.</summary>
		internal static void WakeAll()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject go = objects[i];
				if (!go.activeInHierarchy) continue;
				List<Component> cs = go.components;
				for (int j = 0; j < cs.Count; j++)
					if (cs[j] is MonoBehaviour mb) Wake(mb);
			}
		}

		internal static void DestroyNow(GameObject go)
		{
			if (go.activeInHierarchy) Deactivate(go);
			Kill(go);
		}
		static void Kill(GameObject go)
		{
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour mb && mb.awoken) Call(mb, Messages(mb.GetType()).onDestroy);
				c.destroyed = true;
			}
			go.destroyed = true;
			foreach (Transform t in go.transform.children) Kill(t.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			(owner.routines ??= new List<Coroutine>()).Add(co);
			coroutines.Add(co);
			Step(co);
			return co;
		}
		/// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
		static void Step(Coroutine co)
		{
			while (true)
			{
				co.lastFrame = Time.frameCount;
				co.waitFor = null;
				co.until = 0;
				if (!co.routine.MoveNext())
				{
					Finish(co);
					return;
				}
				if (co.done) return;
				object y = co.routine.Current;
				if (y is IEnumerator e) y = StartCoroutine(co.owner, e);
				if (y is Coroutine w)
				{
					if (w.done) continue;
					co.waitFor = w;
					w.waiter = co;
				}
				else if (y is WaitForSeconds s) co.until = Time.time + s.seconds;
				return;
			}
		}
		static void Finish(Coroutine co)
		{
			co.done = true;
			co.owner.routines?.Remove(co);
			Coroutine w = co.waiter;
			if (w != null && !w.done && w.waitFor == co && !w.owner.destroyed && w.owner.gameObject.activeInHierarchy) Step(w);
		}
		internal static void RunCoroutines()
		{
			int n = coroutines.Count;
			bool finished = false;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = coroutines[i];
				if (!co.done && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)) co.done = true;
				if (co.done) { finished = true; continue; }
				if (co.lastFrame >= Time.frameCount || (co.waitFor != null && !co.waitFor.done) || Time.time < co.until) continue;
				Step(co);
			}
			if (finished) coroutines.RemoveAll(c => c.done);
		}

		internal static Timer AddTimer(Component owner, float delay, Action act)
		{
			var t = new Timer { owner = owner, due = Time.time + delay, act = act };
			timers.Add(t);
			return t;
		}
		internal static void RunTimers()
		{
			bool finished = false;
			for (int i = 0; i < timers.Count; i++)
			{
				Timer t = timers[i];
				if (!t.done && t.owner.destroyed) t.done = true;
				if (!t.done && Time.time >= t.due) { t.done = true; t.act(); }
				finished |= t.done;
			}
			if (finished) timers.RemoveAll(t => t.done);
		}

		internal static void SendMessage(GameObject go, string name)
		{
			if (!go.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				MethodInfo m = Method(mb.GetType(), name);
				if (m == null) continue;
				received = true;
				Call(mb, m);
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// An original that is any other Object, neither a GameObject nor a Component, throws
			// this null error in this stub, whereas Unity clones such objects too.
			if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			defer++;
			GameObject root;
			try
			{
				root = CloneTree(src, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
				root.name = src.name + "(Clone)";
				Transform rt = root.transform, st = src.transform;
				rt.localPosition = parent == null || worldPositionStays ? st.position : st.localPosition;
				if (parent != null) { rt.AttachRaw(parent); if (worldPositionStays) rt.position = st.position; }
			}
			finally { defer--; }
			if (defer == 0) Activate(root);
			return (T)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.active = src.active;
			map[src] = go;
			if (src.transform is RectTransform) go.AddComponent<RectTransform>();
			map[src.transform] = go.transform;
			for (int i = 1; i < src.components.Count; i++)
				map[src.components[i]] = go.AddComponent(src.components[i].GetType());
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map).transform.AttachRaw(go.transform);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		/// <summary>The fields Unity serializes: all of the engine's own, and public fields of
		/// serializable types in the project's classes.</summary>
		static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
					bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
					// Private fields of the project's classes are never copied, even those marked
					// SerializeField, which Unity does serialize and carry over to the clone.
					if (engine || (f.IsPublic && Serializable(f.FieldType)))
						list.Add(f);
				}
			return fieldCache[type] = list;
		}
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), map));
		}
		static object Copy(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object c) ? c : o;
				case string _: return v;
				case UnityEventBase e: return e.Clone(map);
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
					return arr;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (object x in l) list.Add(Copy(x, map));
					return list;
			}
			Type t = v.GetType();
			if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System") == true) return v;
			object copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, map);
			return copy;
		}
		/// <summary>A listener that is a method of an object inside the original, on the clone.</summary>
		internal static Delegate Repoint(Delegate d, Dictionary<Object, Object> map) =>
			d.Target is Object o && map.TryGetValue(o, out Object c) ? Delegate.CreateDelegate(d.GetType(), c, d.Method) : d;
	}
}
