// Stand-in for the Unity engine (UnityEngine, .UI, .SceneManagement, .Events): a plain engine with
// the members the scripts call, and the host's side (Engine, Input.held and axes, Collider.radius,
// prefabs) that the start and the tests use to build a scene and step it. No rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// The host's side: the live scene and a fixed step that sends the scripts Unity's messages.
	/// </summary>
	public static class Engine {
		public const float dt = 0.02f;
		public static List<GameObject> objects = new List<GameObject> ();
		public static bool running = true;
		internal static double now;
		static long steps;
		internal static List<(double at, MonoBehaviour target, string method)> invokes = new List<(double, MonoBehaviour, string)> ();
		internal static List<(double at, Object target)> destroys = new List<(double, Object)> ();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Reset () {
			objects.Clear ();
			invokes.Clear ();
			destroys.Clear ();
			touching.Clear ();
			Input.held.Clear ();
			Input.axes.Clear ();
			Input.Next ();
			now = steps = 0;
			running = true;
		}

		/// <summary>What the inspector does for a [SerializeField] private field.</summary>
		public static void Serialize (object target, string field, object value) {
			target.GetType ().GetField (field, Members).SetValue (target, value);
		}

		public static void Step (float seconds) {
			for (long n = (long) Math.Round (seconds / dt); n > 0 && running; n--) {
				Tick ();
			}
		}

		/// <summary>A frame on which no physics step falls, as when frames come faster than the fixed step.</summary>
		public static void Frame () {
			Tick (false);
		}

		static void Tick (bool physics = true) {
			if (physics) now = ++steps * (double) dt;
			Input.Next ();
			Each (b => {
				// No Awake is ever sent here, unlike Unity; Start comes once for each object or
				// copy, and OnEnable comes again after the object is switched off and on.
				if (!b.enabledSent) { b.enabledSent = true; Send (b, "OnEnable"); }
				if (!b.started) { b.started = true; Send (b, "Start"); }
			});
			if (physics) {
				Each (b => Send (b, "FixedUpdate"));
				foreach (Rigidbody body in Live<Rigidbody> ()) {
					// Bodies only move by velocity times dt, with no gravity, mass or collision
					// response, unlike Unity's Rigidbody, which falls by default.
					body.transform.position += body.velocity * dt;
				}
				Triggers ();
			}
			Each (b => Send (b, "Update"));
			foreach (var call in invokes.Where (i => i.at <= now + dt / 2).OrderBy (i => i.at).ToList ()) {
				invokes.Remove (call);
				if (call.target) Send (call.target, call.method);
			}
			foreach (var d in destroys.Where (d => d.at <= now + dt / 2).ToList ()) {
				destroys.Remove (d);
				d.target.destroyed = true;
				objects.Remove (d.target as GameObject);
			}
		}

		static List<T> Live<T> () {
			// Only activeSelf is checked, so a child of an inactive parent still gets messages and
			// physics here, where Unity would go by activeInHierarchy.
			return objects.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<T> ()).ToList ();
		}

		static void Each (Action<MonoBehaviour> call) {
			foreach (MonoBehaviour b in Live<MonoBehaviour> ()) {
				if (b.gameObject.activeSelf) call (b);
			}
		}

		static void Triggers () {
			List<Collider> all = Live<Collider> ();
			var overlapping = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					// Any two overlapping colliders get OnTriggerEnter, once on entering; Unity
					// also needs a Rigidbody on one of them and sends OnTriggerStay and
					// OnTriggerExit, which never come here.
					if (Vector3.Distance (a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
					overlapping.Add ((a, b));
					if (!touching.Contains ((a, b))) {
						Touch (a, b);
						Touch (b, a);
					}
				}
			}
			touching = overlapping;
		}

		static void Touch (Collider self, Collider other) {
			foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour> ().ToList ()) {
				if (b.gameObject.activeSelf) Send (b, "OnTriggerEnter", other);
			}
		}

		static void Send (MonoBehaviour b, string message, params object[] args) {
			b.GetType ().GetMethod (message, Members)?.Invoke (b, args);
		}
	}

	public class Object {
		internal bool destroyed;
		internal virtual bool dead => destroyed;

		static bool Dead (Object o) => (object) o == null || o.dead;
		public static bool operator == (Object a, Object b) => (object) a == null || (object) b == null ? Dead (a) && Dead (b) : (object) a == (object) b;
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !Dead (o);
		public override bool Equals (object o) => ReferenceEquals (this, o);
		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>
		/// Copies a GameObject with its active state, tag and components; references into the original
		/// point into the copy.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var from = (GameObject) original;
			// Only GameObjects can be copied and their children are not, while Unity copies the
			// whole hierarchy; the copied Transform also keeps the original's parent, where
			// Unity's Instantiate with a position and rotation gives none.
			var copy = new GameObject (from.name + "(Clone)") { tag = from.tag, active = from.active };
			var map = new Dictionary<object, object> { [from] = copy };
			copy.components.Clear ();
			foreach (Component c in from.components) {
				var k = (Component) c.MemberwiseClone ();
				k.gameObject = copy;
				map[c] = k;
				copy.components.Add (k);
			}
			foreach (Component k in copy.components) {
				if (k is MonoBehaviour m) m.started = m.enabledSent = false;
				foreach (var f in k.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.GetValue (k) is object v && map.TryGetValue (v, out object to)) f.SetValue (k, to);
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy (Object obj, float t = 0) {
			// Destroying a Component only makes it compare equal to null; it stays on its
			// GameObject and keeps getting messages, while Unity removes it.
			Engine.destroys.Add ((Engine.now + t, obj));
		}
	}

	public class GameObject : Object {
		public string name;
		public string tag = "Untagged";
		internal bool active = true;
		internal List<Component> components = new List<Component> ();

		/// <summary>A prefab is kept out of the scene; only its copies take part.</summary>
		public GameObject (string name, bool prefab = false) {
			this.name = name;
			AddComponent<Transform> ();
			if (!prefab) Engine.objects.Add (this);
		}

		public Transform transform => (Transform) components[0];
		public bool activeSelf => active;

		public void SetActive (bool value) {
			active = value;
			// Sends no OnDisable, unlike Unity; it only marks the scripts so that OnEnable is sent
			// again when they next run.
			if (!value) foreach (MonoBehaviour m in components.OfType<MonoBehaviour> ()) m.enabledSent = false;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public T AddComponent<T> () where T : Component, new () {
			var c = new T { gameObject = this };
			components.Add (c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal override bool dead => destroyed || gameObject.dead;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public bool CompareTag (string tag) => gameObject.tag == tag;
	}

	public class MonoBehaviour : Component {
		internal bool started, enabledSent;

		public void Invoke (string methodName, float time) {
			Engine.invokes.Add ((Engine.now + time, this, methodName));
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;

		/// <summary>Setting it keeps the world position and rotation, as in Unity.</summary>
		public Transform parent {
			get { return parentTransform; }
			set { Vector3 p = position; Quaternion r = rotation; parentTransform = value; position = p; rotation = r; }
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 forward => rotation * new Vector3 (0, 0, 1);

		public void Rotate (Vector3 eulers) {
			rotation = rotation * Quaternion.Euler (eulers.x, eulers.y, eulers.z);
		}

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			Rotate (new Vector3 (xAngle, yAngle, zAngle));
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public struct Rect {
		public float x, width;
	}

	public class RectTransform : Transform {
		public enum Edge { Left, Right, Top, Bottom }
		/// <summary>
		/// A writable field here; in Unity RectTransform.rect is a read-only property worked out
		/// from anchors and size.
		/// </summary>
		public Rect rect;

		/// <summary>
		/// The edge is ignored: x becomes the inset and width becomes the size, while Unity
		/// measures from the given parent edge and sets anchors.
		/// </summary>
		public void SetInsetAndSizeFromParentEdge (Edge edge, float inset, float size) {
			rect.x = inset;
			rect.width = size;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	/// <summary>A sphere of the radius the host sets; every collider is a trigger.</summary>
	public class Collider : Component {
		public float radius = 0.5f;
	}

	public class Light : Component {
		public float range = 10;
	}

	public class Material {
		Dictionary<string, Vector3> vectors = new Dictionary<string, Vector3> ();
		public void SetVector (string name, Vector3 value) => vectors[name] = value;
		public Vector3 GetVector (string name) => vectors[name];
	}

	public class MeshRenderer : Component {
		public Material material = new Material ();
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3 (0, 1, 0);
		public float magnitude => (float) Math.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3 ();
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		public override string ToString () => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			double half = angle * Math.PI / 360;
			Vector3 v = axis.normalized * (float) Math.Sin (half);
			return new Quaternion (v.x, v.y, v.z, (float) Math.Cos (half));
		}

		/// <summary>Turns about Z, then X, then Y, as Unity does.</summary>
		public static Quaternion Euler (float x, float y, float z) {
			return AngleAxis (y, Vector3.up) * AngleAxis (x, new Vector3 (1, 0, 0)) * AngleAxis (z, new Vector3 (0, 0, 1));
		}

		/// <summary>Forward along view, with the world's up as up.</summary>
		public static Quaternion LookRotation (Vector3 view) {
			Vector3 n = view.normalized;
			return Euler ((float) (-Math.Asin (n.y) * 180 / Math.PI), (float) (Math.Atan2 (n.x, n.z) * 180 / Math.PI), 0);
		}

		public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Quaternion p = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (p.x, p.y, p.z);
		}
	}

	public static class Time {
		/// <summary>
		/// Always 0.02, even in a Frame without a physics step, while Unity's deltaTime is the
		/// length of the frame just run.
		/// </summary>
		public static float deltaTime => Engine.dt;
		/// <summary>
		/// Simulated seconds of physics steps, not the wall clock that Unity reports.
		/// </summary>
		public static float realtimeSinceStartup => (float) Engine.now;
	}

	/// <summary>The host feeds the names held (keys, buttons) and the axes; a key is down on the first step it is held.</summary>
	public static class Input {
		public static HashSet<string> held = new HashSet<string> ();
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();
		static HashSet<string> last = new HashSet<string> (), down = new HashSet<string> ();

		internal static void Next () {
			down = new HashSet<string> (held.Except (last));
			last = new HashSet<string> (held);
		}

		public static bool GetKeyDown (string name) => down.Contains (name);
	}

	public static class Application {
		public static void Quit () {
			Debug.Log ("Application.Quit");
			Engine.running = false;
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Mathf {
		public static float Round (float f) => (float) Math.Round (f);
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine (message);
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) {
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>Ends the running scene and says which one was asked for.</summary>
		public static void LoadScene (string sceneName) {
			// No other scene is loaded and the current objects stay in Engine.objects, unlike
			// Unity.
			Debug.Log ("LoadScene " + sceneName);
			Engine.running = false;
		}
	}
}

namespace UnityEngine.Events {
	public class UnityEvent {
		Action calls;
		public void AddListener (Action call) => calls += call;
		public void Invoke () => calls?.Invoke ();
	}
}
