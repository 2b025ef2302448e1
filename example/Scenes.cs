// The host's part that Unity would play: scene 0 (the menu) and scene 1 (the game), built in code
// from blank placeholder parts with just what the scripts look up. Engine scenes and art are not made.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// The tile sprite's side in world units, which is one board cell.
	/// </summary>
	public const float TileWidth = 1f;

	public static GameObject[] Menu() {
		var menu = new GameObject();
		menu.AddComponent<MainMenuBehavior>();
		return new[] { menu };
	}

	public static GameObject[] Game() {
		var camera = new GameObject { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(4f, 4f, -10f);

		var updater = new GameObject();
		var boardUpdater = updater.AddComponent<BoardUpdaterBehavior>();
		boardUpdater.tileGO = TilePrefab();

		var controller = new GameObject();
		controller.AddComponent<AudioSource>();
		Sound(controller, "next wave", 0.5f);
		Sound(controller, "win", 2f);
		Sound(controller, "lose", 2f);
		var gameController = controller.AddComponent<GameControllerBehavior>();
		gameController.LoseSequence = new GameObject();
		gameController.LoseSequence.SetActive(false);
		gameController.WinSequence = new GameObject();
		gameController.WinSequence.SetActive(false);
		gameController.UnityBoardUpdater = boardUpdater;

		var progress = new GameObject();
		progress.AddComponent<Image>();
		progress.AddComponent<Animator>();
		progress.AddComponent<ProgressControllerBehavior>();

		return new[] { camera, updater, controller, progress, gameController.LoseSequence, gameController.WinSequence };
	}

	/// <summary>
	/// Never put in the scene: BoardUpdaterBehavior clones it for each new tile.
	/// </summary>
	private static GameObject TilePrefab() {
		var tile = new GameObject { tag = "Tile" };
		tile.AddComponent<SpriteRenderer>().size = new Vector2(TileWidth, TileWidth);
		tile.AddComponent<Animator>();
		tile.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
		tile.AddComponent<Rigidbody2D>();
		Sound(tile, "pick up", 0.2f);
		Sound(tile, "drop", 0.2f);
		Sound(tile, "combine", 0.5f);
		tile.AddComponent<TileControllerBehavior>();

		var label = new GameObject();
		label.AddComponent<TextMesh>();
		label.AddComponent<MeshRenderer>();
		label.AddComponent<SortingLayerExposer>();
		label.transform.SetParent(tile.transform);
		return tile;
	}

	private static void Sound(GameObject go, string name, float length) {
		go.AddComponent<AudioSource>().clip = new AudioClip { name = name, length = length };
	}
}
