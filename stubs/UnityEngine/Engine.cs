// Stand-in for the Unity engine, which is not rebuilt: its running part (scenes, frames, physics,
// mouse), which a host program drives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime {
			get { return Engine.FrameTime; }
		}
	}

	public static class Input {
		/// <summary>
		/// The mouse's screen point; the host moves it.
		/// </summary>
		public static Vector3 mousePosition;
	}

	public static class Application {
		/// <summary>
		/// The host's scene of that index replaces the scene at the end of the frame.
		/// </summary>
		public static void LoadLevel(int index) {
			Engine.levelToLoad = index;
		}

		public static void Quit() {
			Engine.QuitRequested = true;
		}
	}

	/// <summary>
	/// One scene of live objects at a time. The host boots it with its scenes by build index, moves
	/// Input.mousePosition, presses and releases the mouse and runs frames of FrameTime seconds.
	/// </summary>
	public static class Engine {
		public const float FrameTime = 0.02f;
		public static bool QuitRequested;
		/// <summary>
		/// The root objects of the scene.
		/// </summary>
		private static readonly List<GameObject> roots = new List<GameObject>();
		internal static int levelToLoad = -1;
		private static Func<GameObject[]>[] scenes;
		private static float gameTime;
		private static readonly List<KeyValuePair<GameObject, float>> toDestroy = new List<KeyValuePair<GameObject, float>>();
		private static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();
		private static GameObject pressed;

		public static void Boot(params Func<GameObject[]>[] builders) {
			scenes = builders;
			QuitRequested = false;
			Load(0);
		}

		private static void Load(int index) {
			levelToLoad = -1;
			roots.Clear();
			toDestroy.Clear();
			contacts.Clear();
			pressed = null;
			roots.AddRange(scenes[index]());
			foreach (var go in Live()) Send(go, "Awake");
		}

		internal static void Add(GameObject root) {
			roots.Add(root);
			foreach (var go in Live(root)) Send(go, "Awake");
		}

		internal static void Destroy(GameObject obj, float t) {
			toDestroy.Add(new KeyValuePair<GameObject, float>(obj, gameTime + t));
		}

		/// <summary>
		/// Start for scripts that have not had it, FixedUpdate, one physics step, Update, then the
		/// destroys that are due and a level change. Returns whether a new scene was loaded.
		/// </summary>
		public static bool Frame() {
			gameTime += FrameTime;
			foreach (var go in Live())
				foreach (var script in go.GetComponents<MonoBehaviour>())
					if (!script.started) {
						script.started = true;
						Call(script, "Start");
					}
			Broadcast("FixedUpdate");
			PhysicsStep();
			Broadcast("Update");
			foreach (var due in toDestroy.FindAll(d => d.Value <= gameTime)) {
				toDestroy.Remove(due);
				roots.Remove(due.Key);
			}
			if (levelToLoad < 0) return false;
			Load(levelToLoad);
			return true;
		}

		/// <summary>
		/// A body that is not kinematic moves by its velocity unless its box would then overlap
		/// another; each new contact gets OnCollisionEnter2D on both objects.
		/// </summary>
		private static void PhysicsStep() {
			var live = Live();
			var touching = new HashSet<(GameObject, GameObject)>();
			foreach (var mover in live) {
				var body = mover.GetComponent<Rigidbody2D>();
				if (body == null || body.isKinematic) continue;
				Vector2 next = (Vector2)mover.transform.position + body.velocity * FrameTime;
				var hits = live.FindAll(other => other != mover && Overlap(next, BoxSize(mover), other));
				if (hits.Count == 0) {
					mover.transform.position = new Vector3(next.x, next.y, mover.transform.position.z);
					continue;
				}
				foreach (var other in hits) {
					touching.Add((mover, other));
					if (contacts.Contains((mover, other))) continue;
					Send(mover, "OnCollisionEnter2D", new Collision2D(other));
					Send(other, "OnCollisionEnter2D", new Collision2D(mover));
				}
			}
			contacts = touching;
		}

		private static Vector2 BoxSize(GameObject go) {
			var box = go.GetComponent<BoxCollider2D>();
			if (box == null) return new Vector2(0f, 0f);
			return new Vector2(box.size.x * go.transform.localScale.x, box.size.y * go.transform.localScale.y);
		}

		/// <summary>
		/// Whether a box of that size around that point overlaps the object's box; boxes that only
		/// touch do not.
		/// </summary>
		private static bool Overlap(Vector2 at, Vector2 size, GameObject other) {
			if (other.GetComponent<BoxCollider2D>() == null) return false;
			var otherSize = BoxSize(other);
			var otherAt = other.transform.position;
			return Math.Abs(at.x - otherAt.x) * 2f < size.x + otherSize.x
				&& Math.Abs(at.y - otherAt.y) * 2f < size.y + otherSize.y;
		}

		/// <summary>
		/// OnMouseDown to the object whose collider is under the mouse, the newest if several are.
		/// </summary>
		public static void MouseDown() {
			Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			pressed = Live().FindLast(go => Overlap(point, new Vector2(0f, 0f), go));
			if (pressed != null) Send(pressed, "OnMouseDown");
		}

		/// <summary>
		/// OnMouseUp to the object that got the press, if it is still in the scene.
		/// </summary>
		public static void MouseUp() {
			if (pressed != null && Live().Contains(pressed)) Send(pressed, "OnMouseUp");
			pressed = null;
		}

		internal static Camera FindMainCamera() {
			var go = Live().Find(o => o.tag == "MainCamera" && o.GetComponent<Camera>() != null);
			return go == null ? null : go.GetComponent<Camera>();
		}

		/// <summary>
		/// The active objects of the scene, or under one root, parents before their children.
		/// </summary>
		public static List<GameObject> Live(GameObject root = null) {
			var all = new List<GameObject>();
			foreach (var go in root == null ? roots : new List<GameObject> { root })
				Collect(go, all);
			return all;
		}

		private static void Collect(GameObject go, List<GameObject> all) {
			if (!go.activeSelf) return;
			all.Add(go);
			foreach (var child in go.transform.children) Collect(child.gameObject, all);
		}

		private static void Broadcast(string message) {
			foreach (var go in Live()) Send(go, message);
		}

		internal static void Send(GameObject go, string message, params object[] args) {
			foreach (var script in go.GetComponents<MonoBehaviour>()) Call(script, message, args);
		}

		/// <summary>
		/// Finds the message method by name, private ones too; what it throws is printed with its
		/// type, as Unity's console would, and the engine goes on.
		/// </summary>
		private static void Call(MonoBehaviour script, string message, params object[] args) {
			var method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return;
			try {
				method.Invoke(script, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}
	}
}
