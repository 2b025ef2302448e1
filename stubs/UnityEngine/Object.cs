// Stand-in for the Unity engine, which is not rebuilt: objects, their components and their children.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		/// <summary>
		/// Clones the object with its components and children into the scene; the clone's scripts
		/// get Awake before it is returned.
		/// </summary>
		public static GameObject Instantiate(GameObject original) {
			var clone = original.Clone();
			Engine.Add(clone);
			return clone;
		}

		/// <summary>
		/// Takes the object out of the scene at the end of the frame, or after t seconds of game time.
		/// </summary>
		public static void Destroy(GameObject obj, float t = 0f) {
			Engine.Destroy(obj, t);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject() {
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; } = true;

		public void SetActive(bool value) {
			activeSelf = value;
		}

		/// <summary>
		/// Calls the method of that name on each of the object's scripts, as a button does.
		/// </summary>
		public void SendMessage(string methodName) {
			Engine.Send(this, methodName);
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)Add(new T());
		}

		private Component Add(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// The first component, in the order they were added, that is a T or derives from it.
		/// </summary>
		public T GetComponent<T>() {
			foreach (var component in components)
				if (component is T found) return found;
			return default(T);
		}

		public T[] GetComponents<T>() {
			var found = new List<T>();
			foreach (var component in components)
				if (component is T t) found.Add(t);
			return found.ToArray();
		}

		/// <summary>
		/// Components get new instances with their public fields copied, as Unity copies what it
		/// serializes; children are cloned the same way.
		/// </summary>
		internal GameObject Clone() {
			var clone = new GameObject { tag = tag, activeSelf = activeSelf };
			CopyPublicFields(transform, clone.transform);
			foreach (var component in components) {
				if (component is Transform) continue;
				var copy = (Component)Activator.CreateInstance(component.GetType());
				CopyPublicFields(component, copy);
				clone.Add(copy);
			}
			foreach (var child in transform.children)
				child.gameObject.Clone().transform.SetParent(clone.transform);
			return clone;
		}

		private static void CopyPublicFields(object from, object to) {
			foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				field.SetValue(to, field.GetValue(from));
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return gameObject.GetComponents<T>();
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		internal readonly List<Transform> children = new List<Transform>();

		public Transform GetChild(int index) {
			return children[index];
		}

		public void SetParent(Transform parent) {
			parent.children.Add(this);
		}
	}

	/// <summary>
	/// Base of the game's scripts; the engine finds their message methods (Awake, Start, Update,
	/// FixedUpdate, OnMouseDown, OnMouseUp, OnCollisionEnter2D) by name, private ones too.
	/// </summary>
	public class MonoBehaviour : Component {
		internal bool started;
	}
}
