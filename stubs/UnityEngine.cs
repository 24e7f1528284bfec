// A plain stand-in for the Unity engine, not the engine: the members that src/ calls, and Engine,
// which runs them for the host in example/ (messages, frames, circle physics, scenes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		/// <summary>
		/// Unlike Unity, the clone keeps the original's name with no "(Clone)" suffix, and its
		/// components are shallow copies whose references are not remapped to the new hierarchy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation){
			GameObject clone = original.Clone();
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Enter(clone);
			return clone;
		}
	}

	// In the scene only when a scene's builder returns it or Instantiate makes it; templates are not.
	public class GameObject : Object {
		public string name;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
		}

		/// <summary>
		/// This only sets a flag: unlike Unity, no OnEnable or OnDisable message is sent, and an
		/// inactive parent does not deactivate its children.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		/// <summary>
		/// An undefined tag gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(g => g.activeSelf && g.tag == tag);

		Component Add(Component component){
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		internal GameObject Clone(){
			GameObject clone = new GameObject(name) { tag = tag, layer = layer };
			clone.transform.position = transform.position;
			foreach (Component c in components.Where(c => c != transform)) clone.Add(c.Copy());
			foreach (Transform child in transform.children) child.gameObject.Clone().transform.parent = clone.transform;
			return clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { internal bool started; }

	public class Transform : Component {
		/// <summary>
		/// Unlike Unity, a child's position does not follow its parent's.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get => parentTransform;
			// Unlike Unity, the old parent keeps this child in its list, and null throws instead
			// of detaching.
			set { parentTransform = value; value.children.Add(this); }
		}

		public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y){ this.x = x; this.y = y; }
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward = new Vector3(0, 0, 1);
	}

	public struct Quaternion {}
	public struct Color { public static Color blue; }
	public struct Ray { public Vector3 origin; }
	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
	}

	// Screen units are world units.
	public class Camera {
		public static Camera main = new Camera();
		public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position };
	}

	public static class Input {
		public static Vector3 mousePosition;
		// Set by the host for the one frame of a left click.
		public static bool buttonDown;
		public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
	}

	public static class Time { public static float deltaTime; }

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 direction, Color color){}
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public float distance;
	}

	public static class Physics2D {
		// A cast along Vector3.forward has no travel in 2D: the nearest collider the circle touches.
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask){
			Func<Collider2D, float> gap = c => (origin - c.transform.position).magnitude - c.radius;
			return new RaycastHit2D { collider = Engine.Active<Collider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && gap(c) <= radius).OrderBy(gap).FirstOrDefault() };
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		/// <summary>
		/// Unlike Unity, the force ignores mass and is scaled by the frame's step even in
		/// FixedUpdate, and this stub applies no gravity.
		/// </summary>
		public void AddForce(Vector2 force) => velocity = velocity + force * Time.deltaTime;
	}

	// Every collider is a circle.
	public class Collider2D : Component {
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision2D {
		public Collider2D collider;
		public ContactPoint2D[] contacts;
	}

	public struct ContactPoint2D { public Vector2 point; }

	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip){} }

	// The engine's running, driven by the host: scenes, frames, messages and the physics step.
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		// Time not stepped yet: physics steps 0.02 s, none or several a frame.
		static float unstepped;

		// Adds the object and its children to the scene, then wakes them.
		internal static void Enter(GameObject root){
			List<GameObject> added = Tree(root.transform).ToList();
			objects.AddRange(added);
			foreach (GameObject g in added) Send(g, "Awake");
		}

		static IEnumerable<GameObject> Tree(Transform t) => t.children.SelectMany(Tree).Prepend(t.gameObject);

		public static void Frame(float step){
			Time.deltaTime = step;
			foreach (MonoBehaviour m in Scripts().Where(m => !m.started && Live(m))) {
				m.started = true;
				Call(m, "Start");
			}
			for (unstepped += step; unstepped >= 0.02f; unstepped -= 0.02f) {
				foreach (MonoBehaviour m in Scripts()) Call(m, "FixedUpdate");
				Step(0.02f);
			}
			foreach (MonoBehaviour m in Scripts()) Call(m, "Update");
			Input.buttonDown = false;
		}

		internal static List<T> Active<T>() where T : class => objects.Where(g => g.activeSelf).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
		static List<MonoBehaviour> Scripts() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		static bool Live(MonoBehaviour m) => m.gameObject.activeSelf && m.enabled;

		static void Call(MonoBehaviour m, string message, params object[] args){
			if (Live(m)) m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, args);
		}

		static void Send(GameObject g, string message, params object[] args){
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Call(m, message, args);
		}

		static void Step(float step){
			foreach (Rigidbody2D body in Active<Rigidbody2D>()) body.transform.position = (Vector2)body.transform.position + body.velocity * step;
			List<Collider2D> colliders = Active<Collider2D>();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (((Vector2)a.transform.position - b.transform.position).magnitude < a.radius + b.radius && now.Add((a, b)) && !touching.Contains((a, b))) Touch(a, b);
				}
			}
			touching = now;
		}

		// A trigger: each gets OnTriggerEnter2D. Else both bodies stop, with no bounce, and each gets
		// OnCollisionEnter2D with one contact point halfway between them.
		static void Touch(Collider2D a, Collider2D b){
			// Unlike Unity, triggers and collisions fire even when neither object has a
			// Rigidbody2D.
			if (a.isTrigger || b.isTrigger) {
				Send(a.gameObject, "OnTriggerEnter2D", b);
				Send(b.gameObject, "OnTriggerEnter2D", a);
				return;
			}
			foreach (Collider2D c in new[] { a, b }) {
				if (c.GetComponent<Rigidbody2D>() is Rigidbody2D body) body.velocity = default;
			}
			ContactPoint2D[] contacts = { new ContactPoint2D { point = ((Vector2)a.transform.position + b.transform.position) * 0.5f } };
			Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = contacts });
			Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = contacts });
		}
	}
}

namespace UnityEngine.UI {
	public class Button : Behaviour { public bool interactable = true; }
	public class Text : Behaviour { public string text; }
}

namespace UnityEngine.SceneManagement {
	public struct Scene { public int buildIndex; }

	public static class SceneManager {
		// The scenes the host registered, by build index: each builds its scene and returns the root.
		public static List<Func<GameObject>> scenes = new List<Func<GameObject>>();
		static Scene active;

		public static Scene GetActiveScene() => active;

		public static void LoadScene(int sceneBuildIndex){
			// Unlike Unity, which finishes loading in the next frame, this stub replaces the old
			// scene at once.
			active.buildIndex = sceneBuildIndex;
			GameObject root = scenes[sceneBuildIndex]();
			Engine.objects.Clear();
			Engine.Enter(root);
		}
	}
}
