// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// the hierarchy and the life cycle (Awake, OnEnable, Start, Update, OnDisable, coroutines, invokes,
// destroys), run frame by frame by EngineHost, which the host drives. Not Unity's code.
// A world position is the parent's position plus the parent's world scale times the local position;
// parent rotation is left out. World Euler angles are the parent's plus the local ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		internal bool destroyed;
		string objName;
		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Unity's Equals treats a destroyed object as equal to null, as == does; here Equals
		/// compares references only, so a destroyed object is still unequal to null.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
		/// <summary>
		/// Unity appends the type name in parentheses; here an object that is not a Component, such
		/// as a GameObject, gives its bare name.
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, null); }
		/// <summary>The rotation is the identity.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Instantiate(original, parent, position); }
		/// <summary>Clones the whole tree; Awake and OnEnable run once it stands at its place.</summary>
		static T Instantiate<T>(T original, Transform parent, Vector3? position) where T : Object
		{
			GameObject source = original is GameObject ? original as GameObject : (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			// Unity names the root clone with "(Clone)" appended; here every clone keeps the
			// source's name.
			GameObject clone = Clone(source, map);
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			bool active = clone.activeSelf;
			clone.activeSelf = false;
			clone.transform.localPosition = position ?? source.transform.position;
			clone.transform.SetParent(parent);
			clone.SetActive(active);
			return (T)map[original];
		}
		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
			go.activeSelf = source.activeSelf;
			map[source] = go;
			if (source.transform is RectTransform) go.AddComponent<RectTransform>();
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			go.transform.localScale = source.transform.localScale;
			foreach (var c in source.components)
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var child in source.transform.children)
			{
				var cc = Clone(child.gameObject, map);
				cc.transform.parentTransform = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}
		/// <summary>Copies what Unity serializes: public or [SerializeField] instance fields, references into the cloned tree pointed at the clones.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
		}
		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (v is Object && map.TryGetValue((Object)v, out mapped)) return mapped;
			if (v is Array)
			{
				var a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(MapValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				var l = (IList)Activator.CreateInstance(v.GetType());
				foreach (var item in (IList)v) l.Add(MapValue(item, map));
				return l;
			}
			// Any other value is assigned as is, so a field holding a plain class instance is
			// shared by original and clone, where Unity gives the clone its own copy of a
			// serializable class.
			return v;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj != null) EngineHost.toDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { EngineHost.Kill(obj); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool live, dying;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy { get { return activeSelf && !dying && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool active)
		{
			this.name = name;
			activeSelf = live = active;
			transform = (Transform)Attach(new Transform());
			EngineHost.objects.Add(this);
		}
		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			EngineHost.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>Adds what [RequireComponent] names first; a RectTransform takes the place of the Transform.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			if (type == typeof(RectTransform)) return transform is RectTransform ? transform : SwapTransform();
			var c = Attach((Component)Activator.CreateInstance(type, true));
			if (live && c is Behaviour) EngineHost.Wake((Behaviour)c);
			return c;
		}
		Component SwapTransform()
		{
			Transform old = transform, rt = new RectTransform();
			rt.gameObject = this;
			rt.localPosition = old.localPosition; rt.localEulerAngles = old.localEulerAngles; rt.localScale = old.localScale;
			rt.parentTransform = old.parentTransform;
			rt.children = old.children;
			foreach (var ch in rt.children) ch.parentTransform = rt;
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
			components[components.IndexOf(old)] = rt;
			old.destroyed = true;
			return transform = rt;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		/// <summary>Depth first, this object first; inactive objects are skipped unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.components.OfType<T>());
			foreach (var ch in go.transform.children) Collect(ch.gameObject, includeInactive, list);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set
			{
				if (parent == null) { localPosition = value; return; }
				Vector3 s = parent.lossyScale, d = value - parent.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		public Vector3 eulerAngles
		{
			get { return parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
		}

		/// <summary>Keeps the world position.</summary>
		public void SetParent(Transform p)
		{
			// Unity's SetParent also adjusts local scale and rotation so the world ones stay; here
			// those local values are kept, so world scale follows the new parent.
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			position = world;
			EngineHost.Refresh(gameObject);
		}
		/// <summary>Direct children only, inactive ones too.</summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
		public void SetSiblingIndex(int index)
		{
			if (parent == null) return;
			parent.children.Remove(this);
			parent.children.Insert(Math.Max(0, Math.Min(index, parent.children.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// Unity measures anchoredPosition3D from the anchors and pivot; here it is the local
		/// position itself.
		/// </summary>
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		/// <summary>
		/// Unity derives rect from anchors, pivot and parent size; here the pivot is taken as the
		/// centre and the size as sizeDelta.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledFlag = true;
		internal bool awoken, enableSent, started;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (!gameObject.live) return;
				if (value) EngineHost.Wake(this); else EngineHost.Sleep(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Unity refuses to start a coroutine on an inactive object; here it is started whatever
		/// the object's state.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new EngineHost.Invoke { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.owner == this); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int frame;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Runs the scene: the host calls Frame (or Run) to advance time by Step; each frame does
	/// physics, then Start and Update, invokes, coroutines and the end-of-frame destroys.
	/// </summary>
	public static class EngineHost
	{
		public static float Step = 1 / 30f;
		public static int frameCount;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Invoke> invokes = new List<Invoke>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal class Invoke { internal MonoBehaviour owner; internal string method; internal float at, rate; }

		/// <summary>Unloads the scene: every object is destroyed (OnDisable runs) and time starts again.</summary>
		public static void Reset()
		{
			foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) Kill(go);
			objects.Clear(); toDestroy.Clear(); invokes.Clear(); coroutines.Clear();
			Physics.Clear();
			Time.timeAsDouble = 0;
			Input.keys.Clear();
		}

		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds / Step); i < n; i++) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			Time.unscaledDeltaTime = Step;
			Time.deltaTime = Step * Time.timeScale;
			Time.timeAsDouble += Time.deltaTime;
			// Unity runs physics in fixed timesteps, possibly several per frame; here it advances
			// once per frame by the scaled delta, and FixedUpdate and LateUpdate are never sent.
			Physics.Simulate(Time.deltaTime);
			var behaviours = Live<MonoBehaviour>();
			foreach (var b in behaviours)
				if (!b.started && b.enableSent) { b.started = true; Send(b, "Start"); }
			foreach (var b in behaviours)
				if (b.started && b.enableSent) Send(b, "Update");
			foreach (var i in invokes.ToArray())
			{
				if (i.owner == null) { invokes.Remove(i); continue; }
				if (!i.owner.gameObject.live || Time.time < i.at - 1e-4f) continue;
				if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
				Send(i.owner, i.method);
			}
			foreach (var c in coroutines.ToArray())
				if (c.frame < frameCount && Time.time >= c.resumeAt - 1e-4f && coroutines.Contains(c)) Resume(c);
			foreach (var o in toDestroy.ToArray()) Kill(o);
			toDestroy.Clear();
			Input.keys.Clear();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}
		static void Resume(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { coroutines.Remove(c); return; }
			c.frame = frameCount;
			// Only WaitForSeconds delays; any other yielded value, including a nested coroutine or
			// enumerator that Unity would wait on, resumes on the next frame.
			var wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
		}

		/// <summary>Runs OnEnable or OnDisable over the part of the tree whose activeInHierarchy changed (Awake first where it never ran).</summary>
		internal static void Refresh(GameObject go)
		{
			bool should = go.activeInHierarchy && !go.destroyed;
			if (should == go.live) return;
			go.live = should;
			foreach (var c in go.components.ToArray())
			{
				if (go.live != should) return;
				if (c is Behaviour) { if (should) Wake((Behaviour)c); else Sleep((Behaviour)c); }
			}
			if (!should) coroutines.RemoveAll(c => c.owner.gameObject == go);
			foreach (var ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
		}
		internal static void Wake(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.enableSent && b.gameObject.live && !b.destroyed) { b.enableSent = true; Send(b, "OnEnable"); }
		}
		internal static void Sleep(Behaviour b)
		{
			if (!b.enableSent) return;
			b.enableSent = false;
			Send(b, "OnDisable");
		}

		/// <summary>
		/// Unity sends OnDestroy and stops a destroyed behaviour's coroutines; here no OnDestroy is
		/// sent, a destroyed component's coroutines go on, and for a game object only deactivation
		/// drops them.
		/// </summary>
		internal static void Kill(Object o)
		{
			if (o == null) return;
			var go = o as GameObject;
			if (go == null)
			{
				var c = (Component)o;
				if (c is Behaviour) Sleep((Behaviour)c);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			SetDying(go);
			Refresh(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			MarkDestroyed(go);
		}
		static void SetDying(GameObject go)
		{
			go.dying = true;
			foreach (var ch in go.transform.children) SetDying(ch.gameObject);
		}
		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
			objects.Remove(go);
			foreach (var ch in go.transform.children) MarkDestroyed(ch.gameObject);
		}

		/// <summary>Calls the named message, private ones too; an exception is logged as an error.</summary>
		internal static void Send(Component c, string message, params object[] args)
		{
			var key = (c.GetType(), message);
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				messages[key] = m;
			}
			if (m == null) return;
			// Unity runs a Start or other message that returns IEnumerator as a coroutine; here
			// the returned enumerator is discarded, so its body never runs.
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}
		static void LogException(Exception e) { Debug.Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }

		internal static IEnumerable<T> Live<T>() { return objects.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToArray(); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)timeAsDouble; } }
		public static double timeAsDouble { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool multiTouchEnabled;
		/// <summary>Set by the host, in screen pixels.</summary>
		public static Vector3 mousePosition { get; set; }
		/// <summary>True in the frame after the host's press.</summary>
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static void PressKey(KeyCode key) { keys.Add(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Unity reports the real screen or window size; here the sizes are whatever the host sets,
		/// 720 by 1280 until then.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional, Unknown }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event Action quitting;
		public static string productName { get; set; } = "";
		public static int targetFrameRate;
		public static SystemLanguage systemLanguage
		{
			get
			{
				var culture = System.Globalization.CultureInfo.CurrentUICulture;
				if (culture.TwoLetterISOLanguageName == "en") return SystemLanguage.English;
				if (culture.TwoLetterISOLanguageName != "zh") return SystemLanguage.Unknown;
				return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			}
		}
		/// <summary>Tells whoever runs the program (the host) to stop.</summary>
		public static void Quit() { if (quitting != null) quitting(); }
		internal static void Log(string condition, string stackTrace, LogType type) { if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type); }
	}

	public static class Debug
	{
		/// <summary>
		/// Unity also writes to the console and log file with a stack trace; here the message only
		/// reaches logMessageReceived handlers, with an empty stack trace.
		/// </summary>
		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }
		internal static void Write(LogType type, object message, string stackTrace) { Application.Log(message == null ? "Null" : message.ToString(), stackTrace, type); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
}
