// Stand-in for the Unity engine, which can't be had here: only the types and members that src/ and
// the example call, each doing the plain thing Unity would, and the frame loop (Engine) that the host
// runs in Unity's place. Nothing is drawn and no sound plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Each part of the original maps to its copy, so fields that point inside the original
			// point inside the copy; anything else (assets) stays shared.
			Dictionary<object, object> copies = new Dictionary<object, object>();
			GameObject copy = Copy((GameObject)original, copies);
			foreach(KeyValuePair<object, object> pair in copies) {
				if(pair.Key is Component == false || pair.Key is Transform == true) {
					continue;
				}
				for(Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType) {
					foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		
		static GameObject Copy(GameObject original, Dictionary<object, object> copies)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.SetActive(original.activeSelf);
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach(Component part in original.components) {
				if(part is Transform == false) {
					copies[part] = copy.AddComponent(part.GetType());
				}
			}
			foreach(Transform child in original.transform.children) {
				Copy(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}
		
		static object Remap(object value, Dictionary<object, object> copies)
		{
			if(value is Array array) {
				array = (Array)array.Clone();
				for(int i=0; i<array.Length; i++) {
					array.SetValue(Remap(array.GetValue(i), copies), i);
				}
				return array;
			}
			object copy;
			return value != null && copies.TryGetValue(value, out copy) ? copy : value;
		}
		
		// Takes the object and its children out of the scene at once.
		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			gameObject.transform.parent = null;
			Engine.Remove(gameObject);
		}
	}
	
	public class Component : Object
	{
		internal bool started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		
		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}
	
	public class MonoBehaviour : Component
	{
	}
	
	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool inScene = true;
		bool active = true;
		
		// A new object is in the scene; the host keeps prefabs aside with Engine.KeepAside.
		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}
		
		public Transform transform { get; private set; }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active == true && (transform.parent == null || transform.parent.gameObject.activeInHierarchy == true); } }
		
		public void SetActive(bool value)
		{
			active = value;
		}
		
		public T GetComponent<T>() where T : Component
		{
			return GetComponents<T>().FirstOrDefault();
		}
		
		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}
		
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}
		
		internal Component AddComponent(Type type)
		{
			Component part = (Component)Activator.CreateInstance(type);
			part.gameObject = this;
			components.Add(part);
			Engine.components.Add(part);
			return part;
		}
	}
	
	// No rotation maths: rotation and eulerAngles are the object's own.
	public class Transform : Component
	{
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		Vector3 offset;
		Transform up;
		
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation.eulerAngles = value; } }
		
		// World position: the parent's plus the object's offset, so children move with it.
		public Vector3 position {
			get { return up == null ? offset : up.position + offset; }
			set { offset = up == null ? value : value - up.position; }
		}
		
		// Keeps the world position.
		public Transform parent {
			get { return up; }
			set {
				Vector3 world = position;
				if(up != null) {
					up.children.Remove(this);
				}
				up = value;
				if(up != null) {
					up.children.Add(this);
				}
				position = world;
			}
		}
		
		public void Translate(Vector3 v)
		{
			offset = offset + v;
		}
	}
	
	public struct Vector3
	{
		public float x, y, z;
		
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		
		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}
	
	public struct Vector2
	{
		public float x, y;
		
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
		
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}
	
	// Plain: it just holds the euler angles it was given.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		
		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}
	
	public struct Color
	{
		public float r, g, b, a;
		
		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
	
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
	}
	
	public static class Random
	{
		static System.Random random = new System.Random();
		
		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}
		
		// max is excluded.
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}
	
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
	
	public enum TouchPhase { Began }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight }
	
	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}
	
	// The host sets the touches and the mouse for one frame; the engine clears them after it.
	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static bool mouseDown;
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation;
		
		public static int touchCount { get { return touches.Count; } }
		
		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
		
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown == true;
		}
	}
	
	public static class Screen
	{
		public static ScreenOrientation orientation;
	}
	
	// Looks along +z.
	public class Camera : Component
	{
		public static Camera main {
			get {
				GameObject tagged = Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy == true);
				return tagged == null ? null : tagged.GetComponent<Camera>();
			}
		}
		
		// A screen point is an offset in world X and Y from the camera.
		public Ray ScreenPointToRay(Vector3 point)
		{
			return new Ray { origin = transform.position + new Vector3(point.x, point.y, 0f) };
		}
	}
	
	// Always along +z, the one way the camera looks.
	public struct Ray
	{
		public Vector3 origin;
	}
	
	public struct RaycastHit
	{
		public Transform transform;
	}
	
	public static class Physics
	{
		// Hits the nearest box that the ray meets within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			foreach(Collider box in Engine.Live<Collider>()) {
				Vector3 centre = box.transform.position;
				float near = centre.z - box.size.z / 2f - ray.origin.z;
				if(Math.Abs(ray.origin.x - centre.x) * 2f <= box.size.x && Math.Abs(ray.origin.y - centre.y) * 2f <= box.size.y
					&& near + box.size.z >= 0f && Math.Max(near, 0f) <= distance) {
					distance = Math.Max(near, 0f);
					hit.transform = box.transform;
				}
			}
			return hit.transform != null;
		}
	}
	
	// A box around the object's position.
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public bool isTrigger;
	}
	
	public class Collision
	{
		public GameObject gameObject;
	}
	
	// Unit mass under gravity; a force acts for one physics step.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		
		public void AddForce(Vector3 force)
		{
			velocity = velocity + force * 0.02f;
		}
	}
	
	public class Animator : Component
	{
		public string state;
		
		public void Play(string stateName)
		{
			state = stateName;
			Debug.Log("Animator on " + gameObject.name + " plays " + stateName);
		}
	}
	
	public class Animation : Component
	{
		public void Play()
		{
			Debug.Log("Animation plays on " + gameObject.name);
		}
	}
	
	public class AudioClip : Object
	{
	}
	
	public class AudioSource
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Debug.Log("Sound " + clip.name + " plays at " + position.x + " " + position.y);
		}
	}
	
	public class Material : Object
	{
		public Color color;
	}
	
	public class Renderer : Component
	{
		Material shared;
		bool own;
		
		// Reading gives this renderer its own copy first, so a tint leaves the asset as it is.
		public Material material {
			get {
				if(own == false) {
					shared = new Material { name = shared.name, color = shared.color };
					own = true;
				}
				return shared;
			}
			set {
				shared = value;
				own = false;
			}
		}
	}
	
	// Kept as key=value lines in a file in the working folder, so they carry from one run to the next.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values;
		
		static Dictionary<string, int> Values {
			get {
				if(values == null) {
					values = File.Exists(file) == true ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				}
				return values;
			}
		}
		
		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}
		
		public static int GetInt(string key)
		{
			int value;
			Values.TryGetValue(key, out value);
			return value;
		}
		
		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
		}
	}
	
	// Hands each call on to the active platform.
	public static class Social
	{
		public static ISocialPlatform Active;
		public static ILocalUser localUser { get { return Active.localUser; } }
		
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
	
	/// <summary>
	/// The host's side of the engine (the example and the tests call it): the scene, and one frame a call.
	/// </summary>
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		
		// Empties the scene and sets time back to 0, as when a scene is loaded afresh.
		public static void LoadScene()
		{
			objects.Clear();
			components.Clear();
			touching.Clear();
			Time.time = 0f;
		}
		
		// A prefab gets no Start, Update, rays or overlaps; only its copies do.
		public static void KeepAside(GameObject prefab)
		{
			Remove(prefab);
		}
		
		internal static void Remove(GameObject gameObject)
		{
			gameObject.inScene = false;
			objects.Remove(gameObject);
			components.RemoveAll(part => part.gameObject == gameObject);
			foreach(Transform child in gameObject.transform.children) {
				Remove(child.gameObject);
			}
		}
		
		static bool Alive(Component part)
		{
			return part.gameObject.inScene == true && part.gameObject.activeInHierarchy == true;
		}
		
		internal static List<T> Live<T>() where T : Component
		{
			return components.OfType<T>().Where(Alive).ToList();
		}
		
		// Messages are found by name, whatever their access.
		static void Send(Component part, string message, params object[] args)
		{
			MethodInfo method = part.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null) {
				method.Invoke(part, args);
			}
		}
		
		static void SendAll(GameObject target, string message, object arg)
		{
			foreach(Component part in target.components.ToList()) {
				Send(part, message, arg);
			}
		}
		
		// One frame of 0.02 s real time: Start for what was added since the last frame, Update,
		// physics, then the frame's input is cleared.
		public static void Frame()
		{
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Component> parts = Live<Component>();
			foreach(Component part in parts) {
				if(part.started == false && Alive(part) == true) {
					part.started = true;
					Send(part, "Start");
				}
			}
			foreach(Component part in parts) {
				if(part.started == true && Alive(part) == true) {
					Send(part, "Update");
				}
			}
			foreach(Rigidbody body in Live<Rigidbody>()) {
				body.velocity.y -= 9.81f * Time.deltaTime;
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			// A pair whose boxes begin to overlap gets OnTriggerEnter when either is a trigger, else
			// OnCollisionEnter; there is no bouncing.
			List<Collider> boxes = Live<Collider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i=0; i<boxes.Count; i++) {
				for(int j=i+1; j<boxes.Count; j++) {
					Collider a = boxes[i];
					Collider b = boxes[j];
					Vector3 d = a.transform.position - b.transform.position;
					if(Math.Abs(d.x) * 2f >= a.size.x + b.size.x || Math.Abs(d.y) * 2f >= a.size.y + b.size.y || Math.Abs(d.z) * 2f >= a.size.z + b.size.z) {
						continue;
					}
					now.Add((a, b));
					if(touching.Contains((a, b)) == true || Alive(a) == false || Alive(b) == false) {
						continue;
					}
					if(a.isTrigger == true || b.isTrigger == true) {
						SendAll(a.gameObject, "OnTriggerEnter", b);
						SendAll(b.gameObject, "OnTriggerEnter", a);
					} else {
						SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
						SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
			}
			touching = now;
			Input.touches.Clear();
			Input.mouseDown = false;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
	
	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
}
