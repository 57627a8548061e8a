// A plain stand-in for the UnityEngine members that this scene's scripts call; it is not the Unity engine.
// The host builds the scene in code, sets Input and calls Engine.Frame () for each frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEditor { }

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		public static implicit operator bool (Object o) => o != null;

		/// <summary>
		/// Copies a GameObject with its children and components, at the root of the scene.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Object {
			// Only a GameObject can be copied here: a component passed in gives null from the cast
			// and the call throws, whereas Unity copies the component's whole object and returns
			// the matching component of the copy.
			GameObject copy = (original as GameObject).Copy (null);
			copy.name += "(Clone)";
			copy.Wake ();
			return (T)(Object)copy;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add (this);
		}

		public T GetComponent<T> () where T : Component => transform as T ?? components.Find (c => c is T) as T;

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add (c);
			Wake ();
			return c;
		}

		/// <summary>
		/// Activation here only runs Awake where it has not run yet; Unity also calls OnEnable and
		/// OnDisable as objects turn on and off, which this stub never does.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
			Wake ();
		}

		// Awake runs once, when the component's object is first active.
		internal void Wake () {
			if (!activeInHierarchy) {
				return;
			}
			foreach (Component c in components.ToArray ()) {
				if (c is MonoBehaviour b && !b.awake) {
					b.awake = true;
					b.Call ("Awake");
				}
			}
			transform.children.ForEach (t => t.gameObject.Wake ());
		}

		internal GameObject Copy (Transform parent) {
			GameObject g = new GameObject (name) { tag = tag, activeSelf = activeSelf };
			Transform t = g.transform;
			t.parent = parent;
			parent?.children.Add (t);
			(t.localPosition, t.localRotation, t.localScale) = (transform.localPosition, transform.localRotation, transform.localScale);
			components.ForEach (c => g.components.Add (c.CopyTo (g)));
			transform.children.ForEach (c => c.gameObject.Copy (t));
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();

		// A copied component wakes and starts like a new one.
		internal Component CopyTo (GameObject g) {
			Component c = (Component)MemberwiseClone ();
			c.gameObject = g;
			if (c is MonoBehaviour b) {
				b.awake = b.started = false;
			}
			return c;
		}
	}

	public class Collider : Component { }

	public class MonoBehaviour : Component {
		internal bool awake, started;
		public static void print (object message) => Console.WriteLine (message);
		internal void Call (string method) => GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);
	}

	public static class Engine {
		/// <summary>
		/// Runs one frame: Start where it has not run yet, then Update, on each awake behaviour of an active object.
		/// </summary>
		public static void Frame () {
			List<MonoBehaviour> live = new List<MonoBehaviour> ();
			foreach (GameObject g in GameObject.all.FindAll (g => g.activeInHierarchy)) {
				g.components.ForEach (c => { if (c is MonoBehaviour b && b.awake) live.Add (b); });
			}
			foreach (MonoBehaviour b in live.FindAll (b => !b.started)) {
				b.started = true;
				b.Call ("Start");
			}
			live.ForEach (b => b.Call ("Update"));
			Input.buttonDown = Input.buttonUp = false;
			Input.key = KeyCode.None;
		}
	}

	public class Transform : Component {
		internal Transform parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value;
		}

		/// <summary>
		/// Only a direct child with that exact name is found; Unity's Find also follows
		/// slash-separated paths through grandchildren.
		/// </summary>
		public Transform Find (string n) => children.Find (t => t.name == n);
		public Transform GetChild (int index) => children[index];
		public Vector3 TransformDirection (Vector3 direction) => rotation * direction;
		public void Rotate (Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis (angle, axis);

		public void SetParent (Transform p) {
			(Vector3 pos, Quaternion rot) = (position, rotation);
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
			(position, rotation) = (pos, rot);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public Vector3 (float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
		internal static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		internal float magnitude => Mathf.Sqrt (Dot (this, this));
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Reflect (Vector3 direction, Vector3 normal) => direction - normal * (2 * Dot (direction, normal));
		public override string ToString () => FormattableString.Invariant ($"({x:F4}, {y:F4}, {z:F4})");
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);
		public Quaternion (float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
		public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3 (q.x, q.y, q.z), t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			float half = angle / Mathf.Rad2Deg / 2;
			Vector3 a = axis * (MathF.Sin (half) / axis.magnitude);
			return new Quaternion (a.x, a.y, a.z, MathF.Cos (half));
		}

		public static Quaternion FromToRotation (Vector3 from, Vector3 to) {
			Vector3 axis = Vector3.Cross (from, to);
			float angle = Mathf.Rad2Deg * MathF.Atan2 (axis.magnitude, Vector3.Dot (from, to));
			// Opposite directions turn half way round an axis square to them.
			if (axis.magnitude < 1e-6f) {
				axis = Vector3.Cross (from, Mathf.Abs (from.x) < 0.9f ? new Vector3 (1, 0, 0) : Vector3.up);
			}
			return AngleAxis (angle, axis);
		}
	}

	public static class Mathf {
		public const float Rad2Deg = 180 / MathF.PI;
		public static float Abs (float f) => Math.Abs (f);
		public static float Sqrt (float f) => MathF.Sqrt (f);
		public static float Pow (float f, float p) => MathF.Pow (f, p);
		public static float Acos (float f) => MathF.Acos (f);
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public Collider collider;
	}

	public static class Physics {
		/// <summary>
		/// The nearest collider (a box centred on its object, as large as its scale) of an active object
		/// that the ray enters ahead of its origin; one that the ray starts in or on is not counted.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit) {
			hit = new RaycastHit ();
			float best = float.MaxValue;
			foreach (GameObject g in GameObject.all) {
				Collider c = g.GetComponent<Collider> ();
				if (!c || !g.activeInHierarchy) {
					continue;
				}
				Vector3 o = ray.origin - g.transform.position, d = ray.direction;
				float near = float.MinValue, far = float.MaxValue;
				int axis = 0;
				for (int i = 0; i < 3; i++) {
					// Each collider is tested as a box aligned to the world axes and sized by its
					// object's own localScale, so rotation and parent scale are ignored; Unity
					// turns and scales a box collider with its transform.
					float h = Math.Abs (g.transform.localScale[i]) / 2, t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
					if (Math.Min (t1, t2) > near) {
						(near, axis) = (Math.Min (t1, t2), i);
					}
					far = Math.Min (far, Math.Max (t1, t2));
				}
				if (near > 1e-4f && near <= far && near < best) {
					best = near;
					float[] n = new float[3];
					n[axis] = -Math.Sign (d[axis]);
					hit = new RaycastHit { point = ray.origin + d * near, normal = new Vector3 (n[0], n[1], n[2]), collider = c };
				}
			}
			return hit.collider;
		}
	}

	public enum KeyCode { None, C, M, P }

	/// <summary>
	/// What the host sets before a frame; a press or release lasts that one frame.
	/// </summary>
	public static class Input {
		public static bool buttonDown, buttonUp;
		public static Vector3 mousePosition;
		public static KeyCode key;
		/// <summary>
		/// Only button 0 ever reports a press or release, and only one key can be down in a frame;
		/// Unity reports the other mouse buttons and several keys.
		/// </summary>
		public static bool GetMouseButtonDown (int button) => button == 0 && buttonDown;
		public static bool GetMouseButtonUp (int button) => button == 0 && buttonUp;
		public static bool GetKeyDown (KeyCode k) => key == k;
	}

	public class TooltipAttribute : Attribute {
		/// <summary>
		/// The tooltip text is dropped; Unity's attribute keeps it in its tooltip field.
		/// </summary>
		public TooltipAttribute (string tooltip) { }
	}
}
