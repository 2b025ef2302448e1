// Stand-in for the Unity engine, which is not rebuilt: the components that the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer {
		public Color32 color;
		/// <summary>
		/// The sprite's size in world units at scale 1; the stand-in draws nothing.
		/// </summary>
		public Vector2 size;

		public Bounds bounds {
			get { return new Bounds { size = new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0f) }; }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AudioClip {
		public string name;
		public float length;
	}

	/// <summary>
	/// The stand-in's speaker prints the name of the clip it plays on a line of its own.
	/// </summary>
	public class AudioSource : Component {
		public AudioClip clip;

		public void Play() {
			Console.WriteLine("sound: " + clip.name);
		}
	}

	/// <summary>
	/// Keeps the triggers it is given; with no animation clips to play, it stays in its Idle state.
	/// </summary>
	public class Animator : Component {
		private readonly HashSet<string> triggers = new HashSet<string>();

		public void SetTrigger(string name) {
			triggers.Add(name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo("Idle");
		}
	}

	public struct AnimatorStateInfo {
		private readonly string name;

		public AnimatorStateInfo(string name) {
			this.name = name;
		}

		public bool IsName(string name) {
			return this.name == name;
		}
	}

	public class BoxCollider2D : Component {
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class Collision2D {
		public GameObject gameObject { get; private set; }

		internal Collision2D(GameObject other) {
			gameObject = other;
		}
	}

	/// <summary>
	/// An orthographic camera: it shows orthographicSize world units above and below its position
	/// on a screen of pixelWidth by pixelHeight, with screen point (0, 0) at the lower left.
	/// </summary>
	public class Camera : Component {
		public float orthographicSize = 5f;
		public int pixelWidth = 800, pixelHeight = 600;

		/// <summary>
		/// The active camera tagged "MainCamera" in the scene.
		/// </summary>
		public static Camera main {
			get { return Engine.FindMainCamera(); }
		}

		private float UnitsPerPixel() {
			return 2f * orthographicSize / pixelHeight;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			var at = transform.position;
			return new Vector3(at.x + (position.x - pixelWidth / 2f) * UnitsPerPixel(),
				at.y + (position.y - pixelHeight / 2f) * UnitsPerPixel(), at.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			var at = transform.position;
			return new Vector3((position.x - at.x) / UnitsPerPixel() + pixelWidth / 2f,
				(position.y - at.y) / UnitsPerPixel() + pixelHeight / 2f, position.z - at.z);
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Component {
		public float fillAmount;
	}
}
