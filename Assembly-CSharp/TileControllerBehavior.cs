/*
 * Unity side of one tile. In Awake it pairs a new TileController with a mediator over this
 * GameObject, and it then forwards mouse, physics-step and collision events to that controller.
 * InitTile is called afterwards with the tile's model and grid position.
 */
using Tile16_Decoupled;
using Tile16_Unity_Testable;
using UnityEngine;

public class TileControllerBehavior : MonoBehaviour {

	/// <summary>
	/// Must be assigned before a tile's Awake runs, because Awake copies it into that tile's
	/// mediator.
	/// </summary>
	public static BoardUpdaterBehavior CurBoardUpdater = null;

	private Tile16_Unity_Testable.TileController tileController = null;
	private TileControllerBehaviorMediator mediator = null;

	void Awake() {
		tileController = new Tile16_Unity_Testable.TileController();
		mediator = new TileControllerBehaviorMediator(this);
		mediator.SetTileController(tileController);
		mediator.UnityBoardUpdater = CurBoardUpdater;
		tileController.SetMediator(mediator);
	}

	public void InitTile(Tile16_Decoupled.Tile tile, Tile16_Decoupled.Point pos) {
		tileController.InitTile(tile, pos);
	}

	void FixedUpdate() {
		mediator.MoveMouse();
	}

	void OnMouseDown() {
		mediator.MouseDown();
	}

	void OnCollisionEnter2D(Collision2D collision) {
		// A tile already marked destroyed no longer combines.
		if (tileController.Destroyed) return;
		GameObject to = collision.gameObject;
		// Only objects tagged Tile are combined, and they are expected to carry this behavior. The
		// mediator records the other object first so that it can be destroyed together with this
		// one.
		if (to.tag != "Tile") return;
		mediator.SetCollidedObject(to);
		tileController.Combine(to.GetComponent<TileControllerBehavior>().tileController);
	}

	void OnMouseUp() {
		mediator.MouseUp();
	}

	public static void ClearAllTiles() {
		TileController.ClearAllTiles();
	}

}
