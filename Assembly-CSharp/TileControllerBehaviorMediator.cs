/*
 * Adapts TileController's requests to the Unity components of one tile GameObject. The constructor
 * caches the animator, collider, rigidbody, renderers and sounds, and most methods read or write
 * one of them. TileControllerBehavior creates it in Awake, then sets SetTileController and
 * UnityBoardUpdater before the controller uses it. During a collision, SetCollidedObject runs
 * before Combine so that DestroyCollisionObjects can remove both tiles.
 */
using Tile16_Unity_Testable;
using UnityEngine;

public class TileControllerBehaviorMediator : TileControllerMediator {
	
	private Animator animator;
	private BoxCollider2D boxCollider;
	private Rigidbody2D rigidBody;
	private SpriteRenderer spriteRenderer;
	private AudioSource sfxPickUp, sfxDrop, sfxCombine;
	private TextMesh tileLabelMesh;
	private MonoBehaviour tileControllerBehaviour;
	private TileController tileController;
	private GameObject collidedTo = null;

	public BoardUpdaterBehavior UnityBoardUpdater = null;

	public TileControllerBehaviorMediator(MonoBehaviour tileControllerBehaviour) {
		this.tileControllerBehaviour = tileControllerBehaviour;
		InitializeComponents();
	}

	public void SetTileController(TileController tileController) {
		this.tileController = tileController;
	}

	/// <summary>
	/// The tile prefab needs its label TextMesh as child 0 and at least three AudioSources, in the
	/// order pick-up, drop, combine. If they are missing, lookups here or the later calls that use
	/// them fail.
	/// </summary>
	private void InitializeComponents() {
		animator = tileControllerBehaviour.GetComponent<Animator>();
		boxCollider = tileControllerBehaviour.GetComponent<BoxCollider2D>();
		rigidBody = tileControllerBehaviour.GetComponent<Rigidbody2D>();
		spriteRenderer = tileControllerBehaviour.GetComponent<SpriteRenderer>();
		tileLabelMesh = tileControllerBehaviour.transform.GetChild(0).gameObject.GetComponent<TextMesh>();

		var allAudio = tileControllerBehaviour.GetComponents<AudioSource>();
		sfxPickUp = allAudio[0];
		sfxDrop = allAudio[1];
		sfxCombine = allAudio[2];
	}

	public void MouseDown() {
		tileController.PickUp();
	}

	/// <summary>
	/// Exits until SetTileController has run, since FixedUpdate may fire first.
	/// </summary>
	public void MoveMouse() {
		if (tileController == null) return;
		Vector3 mouseScreenPos = Input.mousePosition;
		// The z value is the depth from the camera to the tile, so the converted point lies in the
		// tile's plane. Example: a tile at z 0 with the camera at z -10 gives 10.
		mouseScreenPos.z = tileControllerBehaviour.transform.position.z - Camera.main.transform.position.z;
		// Assigning to a Vector2 drops the z component.
		Vector2 tileWorldPos = Camera.main.ScreenToWorldPoint(mouseScreenPos);
		tileController.FollowMouse(tileWorldPos);
	}

	public void MouseUp() {
		tileController.Drop();
	}

	public void SetCollidedObject(GameObject to) {
		collidedTo = to;
	}

	public void DestroyCollisionObjects() {
		// The combine sound plays from this object, so its destruction waits for the clip's length
		// and the sound is not cut off. The other tile is destroyed at once.
		Object.Destroy(tileControllerBehaviour.gameObject, sfxCombine.clip.length);
		Object.Destroy(collidedTo);
	}

	public void DestroySelf() {
		// Unity's overloaded comparison also treats a destroyed behaviour as null, so this call is
		// skipped for a tile that is already gone.
		if (tileControllerBehaviour != null) {
			Object.Destroy(tileControllerBehaviour.gameObject);
		}
	}

	public void KinematicSet() {
		rigidBody.isKinematic = true;
	}

	public Vector2 GetPosition() {
		// Returns the position without z, as a Vector2.
		return tileControllerBehaviour.transform.position;
	}

	public Vector2 GetVelocity() {
		return rigidBody.velocity;
	}

	public float GetBoundSizeX() {
		// World-space width, so it already includes the object's scale.
		return spriteRenderer.bounds.size.x;
	}

	public void SetRendererInactive() {
		spriteRenderer.enabled = false;
		tileLabelMesh.GetComponent<Renderer>().enabled = false;
	}

	public void PlayCombineSfx() {
		sfxCombine.Play();
	}

	public void PlaySpawnAnimation() {
		animator.SetTrigger("Spawned");
	}

	public void SetColliderSize(Vector2 vector2) {
		boxCollider.size = vector2;
	}

	public void KinematicUnset() {
		rigidBody.isKinematic = false;
	}

	public void PlayDropAnimation() {
		animator.SetTrigger("Dropped");
	}

	public void PlayDropSfx() {
		sfxDrop.Play();
	}

	public void PlayPickUpAnimation() {
		animator.SetTrigger("PickedUp");
	}

	public void PlayPickUpSfx() {
		sfxPickUp.Play();
	}

	public void SetVelocity(Vector2 velocity) {
		rigidBody.velocity = velocity;
	}

	public void SetPosition(Vector2 vector2) {
		tileControllerBehaviour.transform.position = vector2;
	}

	public float GetScaleX() {
		return tileControllerBehaviour.transform.localScale.x;
	}

	public void UpdateBoard() {
		// Throws if UnityBoardUpdater was never assigned.
		UnityBoardUpdater.UpdateBoard();
	}
}
