// Stand-in for the Unity engine (Unity 4 API): only the members the game's scripts call, plus the
// frame loop and scene loading that the example drives. No physics, rendering or audio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// Only the name, tag and transform values are copied, and the clone starts active. Unity's
		/// Instantiate copies every component and child and keeps the original's active state.
		/// </summary>
		public static Object Instantiate (Object original) {
			GameObject g = (GameObject)original;
			GameObject c = new GameObject (g.name + "(Clone)");
			c.tag = g.tag;
			c.transform.position = g.transform.position;
			c.transform.rotation = g.transform.rotation;
			c.transform.localScale = g.transform.localScale;
			return c;
		}

		/// <summary>
		/// The object leaves the loop at once, and only a GameObject is accepted. Unity destroys at
		/// the end of the frame and can also destroy a single component.
		/// </summary>
		public static void Destroy (Object obj) {
			PlayerLoop.objects.Remove ((GameObject)obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			((GameObject)target).kept = true;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool kept;
		private bool active = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			PlayerLoop.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Camera camera { get { return GetComponent<Camera> (); } }

		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}

		// Calls the method, private too, on each of this object's scripts.
		public void SendMessage (string methodName, object value = null) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToArray ()) {
				received |= activeInHierarchy && b.Call (methodName, value);
			}
			if (!received) {
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find (string name) {
			return PlayerLoop.objects.Find (g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public new string name { get { return gameObject.name; } }
		public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody> (); } }
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Vector3 position {
			// Only the parent's position is added. Unity's position also applies the parents'
			// rotation and scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void LookAt (Transform target) {
			Vector3 d = target.position - position;
			float length = Mathf.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
			rotation = Quaternion.Euler (-Mathf.Asin (d.y / length) * Mathf.Rad2Deg, Mathf.Atan2 (d.x, d.z) * Mathf.Rad2Deg, 0);
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;
		private List<Tuple<IEnumerator, float, int>> routines = new List<Tuple<IEnumerator, float, int>> ();

		internal bool Call (string methodName, object value) {
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) {
				return false;
			}
			object result = m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new object[] { value }, null);
			if (result is IEnumerator) {
				Resume ((IEnumerator)result);
			}
			return true;
		}

		// Runs the coroutine up to its first yield, as Unity does.
		public void StartCoroutine (string methodName) {
			Call (methodName, null);
		}

		// A yielded WaitForSeconds waits for Time.time, anything else for the next frame.
		private void Resume (IEnumerator routine) {
			if (routine.MoveNext ()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				routines.Add (Tuple.Create (routine, wait == null ? 0 : Time.time + wait.seconds, PlayerLoop.frame));
			}
		}

		internal void RunCoroutines () {
			foreach (Tuple<IEnumerator, float, int> r in routines.ToArray ()) {
				if (PlayerLoop.frame > r.Item3 && Time.time >= r.Item2) {
					routines.Remove (r);
					Resume (r.Item1);
				}
			}
		}
	}

	/// <summary>
	/// The frame loop, as Unity runs it; the example calls Step once a frame.
	/// </summary>
	public static class PlayerLoop {
		public static readonly List<GameObject> objects = new List<GameObject> ();
		// Builds the named scene's objects, as the editor's scenes hold them.
		public static Action<string> buildScene;
		internal static int frame;

		public static void Step () {
			frame++;
			// Awake waits for the next Step here. Unity calls it as soon as an active object or
			// component is created.
			Each (b => { if (!b.awoken) { b.awoken = true; b.Call ("Awake", null); } });
			Each (b => { if (b.awoken && !b.started) { b.started = true; b.Call ("Start", null); } });
			Each (b => b.Call ("Update", null));
			Each (b => b.RunCoroutines ());
			Each (b => b.Call ("LateUpdate", null));
			foreach (GameObject g in objects.ToArray ()) {
				Rigidbody body = g.GetComponent<Rigidbody> ();
				if (body != null && g.activeInHierarchy) {
					g.transform.position += body.velocity * Time.deltaTime;
				}
			}
			Time.time += Time.deltaTime;
			string level = Application.levelToLoad;
			if (level != null) {
				Application.levelToLoad = null;
				objects.RemoveAll (g => !g.kept);
				Application.loadedLevelName = level;
				buildScene (level);
			}
		}

		// Objects on inactive or destroyed GameObjects get no messages.
		private static void Each (Action<MonoBehaviour> message) {
			foreach (GameObject g in objects.ToArray ()) {
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour> ().ToArray ()) {
					if (g.activeInHierarchy && objects.Contains (g)) {
						message (b);
					}
				}
			}
		}
	}

	public class Camera : Component {
		public float fieldOfView = 60;

		public static Camera main {
			get {
				GameObject g = PlayerLoop.objects.Find (o => o.tag == "MainCamera" && o.activeInHierarchy);
				return g == null ? null : g.camera;
			}
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;

		// A unit mass, so a force changes the velocity by force * deltaTime.
		public void AddForce (Vector3 force) {
			velocity += force * Time.deltaTime;
		}
	}

	public class AnimationState {
		public float length;
	}

	public class Animation : Component {
		public string clip;
		private string playing;
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();

		public AnimationState this [string name] {
			get {
				if (!states.ContainsKey (name)) {
					states [name] = new AnimationState ();
				}
				return states [name];
			}
		}

		public void Play () {
			Play (clip);
		}

		/// <summary>
		/// Only the name is recorded, so IsPlaying stays true until Stop or another Play. In Unity
		/// a clip that does not loop stops at its end.
		/// </summary>
		public void Play (string name) {
			playing = name;
		}

		public void Stop () {
			playing = null;
		}

		public bool IsPlaying (string name) {
			return playing == name;
		}
	}

	public class AudioClip {
		public float length;
	}

	public class AudioSource : Component {
		public float volume = 1;
		public AudioClip clip;
		private float end = -1;

		public bool isPlaying { get { return Time.time < end; } }

		public void Play () {
			end = Time.time + clip.length;
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}

		// No particles are simulated, so there are none to clear.
		public void Clear () {
		}
	}

	public class Collider : Component {
	}

	// Built by the example from the object hit, as physics would report it.
	public class Collision {
		public GameObject gameObject;
		public Collider collider;

		public Collision (GameObject hit) {
			gameObject = hit;
			collider = new Collider ();
			collider.gameObject = hit;
		}
	}

	public struct RaycastHit {
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3 (Vector2 v) {
			return new Vector3 (v.x, v.y, 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float f) {
			return new Vector3 (a.x * f, a.y * f, a.z * f);
		}

		internal static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		// Degrees, applied about z, then x, then y, as Unity does.
		public static Quaternion Euler (float x, float y, float z) {
			return Axis (new Vector3 (0, 1, 0), y) * Axis (new Vector3 (1, 0, 0), x) * Axis (new Vector3 (0, 0, 1), z);
		}

		private static Quaternion Axis (Vector3 axis, float degrees) {
			float half = degrees * Mathf.Deg2Rad / 2;
			Vector3 v = axis * Mathf.Sin (half);
			return new Quaternion (v.x, v.y, v.z, Mathf.Cos (half));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;

		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Asin (float f) { return (float)Math.Asin (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
	}

	public static class Random {
		private static System.Random random = new System.Random ();

		public static float Range (float min, float max) {
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
		public int tapCount;
	}

	// The example sets the touches and keys held this frame.
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static List<KeyCode> keys = new List<KeyCode> ();

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch (int index) {
			return touches [index];
		}

		public static bool GetKey (KeyCode key) {
			return keys.Contains (key);
		}
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 480;
	}

	public static class Time {
		public static float time;
		/// <summary>
		/// Every frame here lasts exactly 0.02 s. Unity's deltaTime varies with the real frame
		/// time.
		/// </summary>
		public static float deltaTime = 0.02f;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	// Kept in a file under persistentDataPath.
	public static class PlayerPrefs {
		private static string path;
		private static Dictionary<string, int> prefs;

		private static Dictionary<string, int> Prefs () {
			string file = Path.Combine (Application.persistentDataPath, "prefs.txt");
			if (file != path) {
				path = file;
				prefs = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();
			}
			return prefs;
		}

		public static int GetInt (string key, int defaultValue) {
			int value;
			return Prefs ().TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) {
			Prefs () [key] = value;
		}

		public static void Save () {
			File.WriteAllLines (path, Prefs ().Select (p => p.Key + "=" + p.Value));
		}
	}

	public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android }

	public enum SystemLanguage { Arabic, Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

	public static class Application {
		// The game is built for Android.
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string dataPath = AppContext.BaseDirectory;
		public static string loadedLevelName;
		public static bool quit;
		internal static string levelToLoad;
		private static string dataFolder = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "SkiRabbit");

		public static string persistentDataPath {
			// Unity's persistentDataPath is read-only; here it can be set, and each read creates
			// the folder.
			get { return Directory.CreateDirectory (dataFolder).FullName; }
			set { dataFolder = value; }
		}

		public static SystemLanguage systemLanguage {
			get {
				SystemLanguage language;
				return Enum.TryParse (AndroidJavaObject.Language (CultureInfo.CurrentCulture), out language) ? language : SystemLanguage.Unknown;
			}
		}

		// Takes effect at the end of the frame.
		public static void LoadLevel (string name) {
			levelToLoad = name;
		}

		public static void Quit () {
			quit = true;
		}
	}

	// Only java/util/Locale's getDefault, US and getDisplayLanguage, answered from the machine's culture.
	public class AndroidJavaObject {
		internal CultureInfo locale;

		public T Call<T> (string methodName, params object[] args) {
			return (T)(object)Language (locale);
		}

		// The language's English name; the machine's C locale reads as English, as Java reads it.
		internal static string Language (CultureInfo culture) {
			return culture.Name == "" ? "English" : new CultureInfo (culture.TwoLetterISOLanguageName).EnglishName;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) {
		}

		public T CallStatic<T> (string methodName, params object[] args) {
			return (T)(object)new AndroidJavaObject { locale = CultureInfo.CurrentCulture };
		}

		public T GetStatic<T> (string fieldName) {
			return (T)(object)new AndroidJavaObject { locale = new CultureInfo ("en-US") };
		}
	}
}

namespace UnityEngine.SocialPlatforms {

	public interface IAchievement {
	}

	public interface ILocalUser {
		bool authenticated { get; }
		string id { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ReportScore (long score, string board, Action<bool> callback);
		void ShowAchievementsUI ();
	}
}

namespace UnityEngine {
	using UnityEngine.SocialPlatforms;

	public static class Social {
		public static ISocialPlatform Active;

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress (achievementID, progress, callback);
		}

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Active.ReportScore (score, board, callback);
		}

		public static void ShowAchievementsUI () {
			Active.ShowAchievementsUI ();
		}
	}
}
