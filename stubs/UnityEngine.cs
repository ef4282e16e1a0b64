// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement), not a rebuild of it:
// only the members that the game's scripts and the host example call. It renders, plays and
// simulates nothing; the host example builds the scenes and runs Start, Update and the physics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// Only a null reference is false in this stub; Unity also treats a destroyed object as
		/// false.
		/// </summary>
		public static implicit operator bool (Object o) {
			return (object)o != null;
		}

		// copies the prefab's GameObject and its components to that position
		public static Transform Instantiate (Transform original, Vector3 position, Quaternion rotation) {
			// Unlike Unity, children are not copied and each component is a member-wise copy, so
			// reference fields of the clone point at the prefab's same objects.
			GameObject copy = new GameObject (original.gameObject.name + "(Clone)");
			foreach (Component component in original.gameObject.components.Where (c => !(c is Transform))) {
				Component clone = (Component)component.MemberwiseClone ();
				clone.gameObject = copy;
				copy.components.Add (clone);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy.transform;
		}

		public static T FindObjectOfType<T> () where T : Object {
			return SceneManager.GetActiveScene ().GetRootGameObjects ().Select (o => o.GetComponent<T> ()).FirstOrDefault (c => c);
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		public Transform transform;
		public bool activeSelf = true;

		// joins the active scene
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			SceneManager.GetActiveScene ().objects.Add (this);
		}

		public static GameObject Find (string name) {
			return SceneManager.GetActiveScene ().GetRootGameObjects ().FirstOrDefault (o => o.name == name && o.activeSelf);
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return components.OfType<T> ().ToArray ();
		}

		public Component GetComponent (Type type) {
			return components.Find (type.IsInstanceOfType);
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type type) {
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public static void print (object message) {
			Console.WriteLine (message);
		}
	}

	public class Canvas : Behaviour {
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class ParticleSystem : Component {
		public Color startColor;
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
	}

	public class Sprite : Object {
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3 (0, 0, 0);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion { w = 1 };
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString () {
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	// kept in memory for the run, with Unity's defaults for a missing key
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static bool HasKey (string key) {
			return prefs.ContainsKey (key);
		}

		public static void DeleteAll () {
			prefs.Clear ();
		}

		public static int GetInt (string key) {
			return Get (key, 0);
		}

		public static float GetFloat (string key) {
			return Get (key, 0f);
		}

		public static string GetString (string key) {
			return Get (key, "");
		}

		public static void SetInt (string key, int value) {
			prefs [key] = value;
		}

		public static void SetFloat (string key, float value) {
			prefs [key] = value;
		}

		public static void SetString (string key, string value) {
			prefs [key] = value;
		}

		static T Get<T> (string key, T defaultValue) {
			return prefs.TryGetValue (key, out object value) && value is T saved ? saved : defaultValue;
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Mathf {
		public static int FloorToInt (float f) {
			return (int)Math.Floor (f);
		}

		// halves round to even, as in Unity
		public static int RoundToInt (float f) {
			return (int)Math.Round (f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static float Range (float min, float max) {
			// The max is never returned here, while Unity's float Range can return max.
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Application {
		public static bool quitCalled;

		/// <summary>
		/// Unity closes the player here; this stub only sets the flag that ends the host's command
		/// loop and prints a line.
		/// </summary>
		public static void Quit () {
			quitCalled = true;
			Console.WriteLine ("The app quits.");
		}
	}

	public static class QualitySettings {
		static int level;

		public static void SetQualityLevel (int index, bool applyExpensiveChanges = true) {
			level = index;
		}

		public static int GetQualityLevel () {
			return level;
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	// Android's Java bridge: the objects record the calls made on them, and startActivity prints
	// what the intent it is handed carries, in place of Android's share sheet
	public class AndroidJavaObject {
		string className;
		List<string> calls = new List<string> ();

		public AndroidJavaObject (string className) {
			this.className = className;
		}

		public T Call<T> (string method, params object[] args) {
			calls.Add (method + " " + string.Join (", ", args));
			return default (T);
		}

		public void Call (string method, params object[] args) {
			Console.WriteLine (className + "." + method + ":");
			foreach (AndroidJavaObject intent in args.OfType<AndroidJavaObject> ()) {
				intent.calls.ForEach (call => Console.WriteLine ("  " + call));
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {
		}

		// a constant's value is its name; an object field is an object of that name
		public T GetStatic<T> (string field) {
			return (T)(typeof (T) == typeof (string) ? (object)field : new AndroidJavaObject (field));
		}
	}
}

namespace UnityEngine.SceneManagement {

	public class Scene {
		public string name;
		internal List<GameObject> objects = new List<GameObject> ();

		public GameObject[] GetRootGameObjects () {
			return objects.ToArray ();
		}
	}

	public static class SceneManager {
		// the build settings' scene list, in order: the host registers each scene's builder
		public static List<(string name, Action build)> scenesInBuild = new List<(string name, Action build)> ();
		static Scene active = new Scene ();

		public static Scene GetActiveScene () {
			return active;
		}

		public static void LoadScene (int sceneBuildIndex) {
			Load (scenesInBuild [sceneBuildIndex]);
		}

		public static void LoadScene (string sceneName) {
			Load (scenesInBuild.Find (scene => scene.name == sceneName));
		}

		// the active scene's objects are dropped and the new scene is built
		static void Load ((string name, Action build) scene) {
			// The scene is built at once and no Start runs, whereas Unity finishes LoadScene on
			// the next frame and calls Start itself; here the host calls Start.
			active = new Scene { name = scene.name };
			scene.build ();
		}
	}
}
