/*
 * Lets a TileCreator shape one freshly instantiated tile at a time. SetNewTile stores the object,
 * InstantiateTile caches its renderer, tile behavior and label, and the other members then read or
 * write those. All of them except GetGridLowerLeftCorner depend on those two calls.
 */
using Tile16_Decoupled;
using Tile16_Unity_Testable;
using UnityEngine;

public class TileCreatorBehaviorMediator : TileCreatorMediator {

	private GameObject newTile;
	private SpriteRenderer spriteRenderer;
	private TileControllerBehavior tileController;
	private TextMesh textMesh;
	
	/// <summary>
	/// The board argument is accepted but not stored.
	/// </summary>
	public TileCreatorBehaviorMediator(Board board) {}

	public float GetTileWidth() {
		// Divides out the scale to give the unscaled width. Example: bounds of 2 at a scale of 0.5
		// gives 4.
		return spriteRenderer.bounds.size.x / newTile.transform.localScale.x;
	}

	public Vector2 GetGridLowerLeftCorner() {
		return GameConstants.gridLowerLeftCorner;
	}
	
	public void InstantiateTile() {
		// Must follow SetNewTile, since it reads newTile.
		spriteRenderer = newTile.GetComponent<SpriteRenderer>();
		tileController = newTile.GetComponent<TileControllerBehavior>();
		// The label on the Tile has the value we're looking for.
		textMesh = newTile.transform.GetChild(0).gameObject.GetComponent<TextMesh>();
	}

	public void AddTileToTileControllerDictionary(Tile tile, Point pos) {
		tileController.InitTile(tile, pos);
	}
	
	public void SetNewTile(GameObject newTile) {
		this.newTile = newTile;
	}

	public void SetValueText(string valueText) {
		this.textMesh.text = valueText;
	}

	public void SetTilePosition(Vector2 position) {
		newTile.transform.position = position;
	}

	public void SetTileColor(Color32 tileColor) {
		spriteRenderer.color = tileColor;
	}
}
