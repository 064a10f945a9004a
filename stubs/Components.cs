// Stand-in for Unity's built-in components and services (UnityEngine): physics (spheres, triggers,
// collisions, no collision response), cameras, renderers, Resources, PlayerPrefs, audio, WWW and
// AndroidJavaObject, with the members the game's scripts call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class MeshCollider : Collider { }

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;
	}

	/// <summary>
	/// Each frame a non-kinematic Rigidbody moves its object by velocity times the step. Colliders are
	/// spheres of radius half the larger of the world x and z scale; a new overlap sends OnTriggerEnter
	/// to both objects when either is a trigger (then OnTriggerStay while it lasts), else OnCollisionEnter.
	/// </summary>
	static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Clear() { touching.Clear(); }

		internal static void Simulate(float dt)
		{
			foreach (var rb in EngineHost.Live<Rigidbody>())
				if (!rb.isKinematic) rb.transform.position += rb.velocity * dt;
			var cols = EngineHost.Live<Collider>().Where(c => c.enabled).ToArray();
			var pos = cols.Select(c => c.transform.position).ToArray();
			var radius = cols.Select(c => { var s = c.transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.z)) / 2; }).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					float r = radius[i] + radius[j];
					// Every collider is tested as a sphere, and any pair may touch with or without
					// a Rigidbody. This is unlike Unity, where a MeshCollider uses its mesh and
					// contact messages need a Rigidbody on one side.
					if (cols[i].gameObject != cols[j].gameObject && (pos[i] - pos[j]).sqrMagnitude < r * r) now.Add((cols[i], cols[j]));
				}
			// An overlap that ends sends nothing here, and solid pairs that stay touching get no
			// OnCollisionStay; Unity sends OnTriggerExit, OnCollisionExit and OnCollisionStay.
			var before = touching;
			touching = now;
			foreach (var pair in now)
			{
				Collider a = pair.Item1, b = pair.Item2;
				bool trigger = a.isTrigger || b.isTrigger;
				if (!before.Contains(pair))
				{
					if (trigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
					else { Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject }); Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject }); }
				}
				else if (trigger) { Send(a, "OnTriggerStay", b); Send(b, "OnTriggerStay", a); }
			}
		}
		static void Send(Collider to, string message, object arg)
		{
			if (!to.gameObject.live) return;
			foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToArray()) EngineHost.Send(b, message, arg);
		}
	}

	/// <summary>Orthographic, about its position along its own axes from its Euler angles (Unity's Z, X, Y order).</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main { get { return EngineHost.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 e = transform.eulerAngles * Mathf.Deg2Rad, v = p - transform.position;
			v = RotZ(RotX(RotY(v, -e.y), -e.x), -e.z);
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3((v.x / w + 1) * Screen.width / 2, (v.y / h + 1) * Screen.height / 2, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 e = transform.eulerAngles * Mathf.Deg2Rad;
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			var v = new Vector3((s.x * 2 / Screen.width - 1) * w, (s.y * 2 / Screen.height - 1) * h, s.z);
			return transform.position + RotY(RotX(RotZ(v, e.z), e.x), e.y);
		}
		static Vector3 RotX(Vector3 v, float a) { float c = Mathf.Cos(a), s = Mathf.Sin(a); return new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c); }
		static Vector3 RotY(Vector3 v, float a) { float c = Mathf.Cos(a), s = Mathf.Sin(a); return new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c); }
		static Vector3 RotZ(Vector3 v, float a) { float c = Mathf.Cos(a), s = Mathf.Sin(a); return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z); }
	}

	public static class RectTransformUtility
	{
		/// <summary>Maps the screen about its centre onto the rectangle's size.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Always returns true and ignores cam and the rectangle's position and pivot, unlike
			// Unity, which projects the point through the camera onto the rectangle's plane.
			localPoint = new Vector2((screenPoint.x - Screen.width / 2f) * rect.sizeDelta.x / Screen.width, (screenPoint.y - Screen.height / 2f) * rect.sizeDelta.y / Screen.height);
			return true;
		}
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	[RequireComponent(typeof(RectTransform))]
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour { }

	public class Material : Object
	{
		public Color color = Color.white;
		/// <summary>
		/// Only _Color is kept; other property names are dropped, unlike Unity, which stores them
		/// on the material.
		/// </summary>
		public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
	}

	public class SkinnedMeshRenderer : Component
	{
		public Material material;
		/// <summary>
		/// Always one slot: the getter wraps material and the setter keeps only the first element,
		/// unlike Unity, which returns and sets every material slot.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value[0]; } }
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	/// <summary>Keeps the parameters it is given; there is no animation to drive.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Texture2D : Object { }

	public class Sprite : Object
	{
		public Rect rect { get; internal set; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class ScriptableObject : Object { }

	/// <summary>Reads Assets/Resources beside the binaries: .txt, .asset (Name: value lines) and .png.</summary>
	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Select(f => Read(f, type)).FirstOrDefault(o => o != null);
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => Read(f, typeof(T))).OfType<T>().ToArray();
		}

		static Object Read(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			Object o = null;
			switch (Path.GetExtension(file))
			{
				case ".txt": o = new TextAsset { text = File.ReadAllText(file) }; break;
				case ".png":
					byte[] b = File.ReadAllBytes(file);
					int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
					o = new Sprite { rect = new Rect(0, 0, w, h) };
					break;
				case ".asset":
					if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
					o = (Object)Activator.CreateInstance(type);
					foreach (var line in File.ReadAllLines(file))
					{
						int colon = line.IndexOf(':');
						FieldInfo f = colon < 0 ? null : type.GetField(line.Substring(0, colon).Trim());
						if (f == null) continue;
						string v = line.Substring(colon + 1).Trim();
						if (f.FieldType == typeof(bool)) f.SetValue(o, v == "1");
						else if (f.FieldType.IsEnum) f.SetValue(o, Enum.ToObject(f.FieldType, int.Parse(v)));
						else if (f.FieldType == typeof(string) || f.FieldType.IsPrimitive) f.SetValue(o, Convert.ChangeType(v, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
			}
			if (o == null || !type.IsInstanceOfType(o)) return null;
			o.name = name;
			return o;
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		/// <summary>
		/// Kept but never acted on: nothing plays until Play is called, unlike Unity, which starts
		/// an enabled source that has a clip when it awakes.
		/// </summary>
		public bool playOnAwake = true;
		bool playing;
		float startTime;
		/// <summary>Until the clip's length has passed, unless looping or stopped. A destroyed source throws, as in Unity.</summary>
		public bool isPlaying
		{
			get
			{
				if (destroyed) throw new MissingReferenceException("The object of type 'AudioSource' has been destroyed but you are still trying to access it.");
				return playing && clip != null && (loop || Time.time - startTime < clip.length);
			}
		}
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>There is no network here: a request is done at once with an error.</summary>
	public class WWW
	{
		public WWW(string url) { }
		public string text { get { return ""; } }
		public string error { get { return "no network"; } }
	}

	/// <summary>Stands in for the Android device: logs each call and returns the default of the asked type.</summary>
	public class AndroidJavaObject
	{
		string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; Log("new", args); }
		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
		void Log(string method, object[] args) { Debug.Log(string.Format("AndroidJavaObject {0}.{1}({2})", className, method, string.Join(", ", args))); }
	}
}
