/*
 * Turns the tiles the board reports as new into Unity objects. Each UpdateBoard call pops them
 * from the board, instantiates the tileGO prefab for each one, and passes both to a TileCreator
 * through the mediator built in Start.
 */
using Tile16_Decoupled;
using Tile16_Unity_Testable;
using UnityEngine;

public class BoardUpdaterBehavior : MonoBehaviour {
	public GameObject tileGO;
	public Tile16_Decoupled.Board GameBoard = null;
	private TileCreatorBehaviorMediator tileCreatorMediator = null;
	private TileCreator tileCreator;
	private GameObject curTile;

	void Start() {
		tileCreatorMediator = new TileCreatorBehaviorMediator(GameBoard);
		tileCreator = new TileCreator(tileCreatorMediator);
	}

	public void UpdateBoard() {
		var tiles = GameBoard.PopNewlyCreatedTiles();
		foreach (var tile in tiles) {
			// The mediator holds one tile at a time, so the new instance must be set before Create
			// runs for the matching entry.
			tileCreatorMediator.SetNewTile((GameObject)Instantiate(tileGO));
			tileCreator.Create(tile.Key, tile.Value);
		}
	}
}
