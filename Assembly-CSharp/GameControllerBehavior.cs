using Tile16_Decoupled;
using Tile16_Unity_Testable;
using UnityEngine;

public class GameControllerBehavior : MonoBehaviour {

	private Tile16_Unity_Testable.GameController gameController;
	private GameControllerBehaviorMediator mediator;

	public GameObject LoseSequence;
	public GameObject WinSequence;
	public Tile16_Decoupled.Board GameBoard = null;
	public BoardUpdaterBehavior UnityBoardUpdater = null;

	WinConditions winConditions = null;
	WaveController waveController = null;

	int winningTileValue = 16;

	void Start () {
		// The controller doesn't know how to set things up unless we do it for him.
		InitializeGameControllerWithMediator();
		// Let him do what he does - have a new game.
		NewGame();
	}

	/// <summary>
	/// The mediator must get the board updater and sequences here, before NewGame runs and the
	/// controller starts using them.
	/// </summary>
	private void InitializeGameControllerWithMediator() {
		gameController = new GameController();
		mediator = new GameControllerBehaviorMediator(this);
		gameController.SetMediator(mediator);
		
		// Static so tiles spawned later pick up the updater in their own Awake; it must be set
		// before any tile is instantiated.
		TileControllerBehavior.CurBoardUpdater = UnityBoardUpdater;
		mediator.SetBoardUpdater(UnityBoardUpdater);

		// These lines configure the objects that only exist after Unity initializes (aka this class) to attach itself to the gameController.
		mediator.SetLoseSequence(LoseSequence);
		mediator.SetWinSequence(WinSequence);
	}

	/// <summary>
	/// Order matters: the board must exist before the win conditions, and the wave controller reads
	/// winConditions, so SetupWinCondition has to run first.
	/// </summary>
	public void NewGame() {
		gameController.NewGame();
		SetupGameBoardForOtherBehaviors();
		SetupWinCondition();
		SetupWaveController();
	}

	private void SetupGameBoardForOtherBehaviors() {
		GameBoard = gameController.GameBoard;
		UnityBoardUpdater.GameBoard = GameBoard;
	}

	/// <summary>
	/// A new wave controller is built per game so no wave state carries over from the previous one.
	/// </summary>
	private void SetupWaveController() {
		waveController = new WaveController();
		waveController.SetBoard(GameBoard);
		waveController.SetWinConditions(winConditions);
		waveController.InitializeNewGame();
		gameController.SetWaveController(waveController);
	}

	private void SetupWinCondition() {
		winConditions = new WinConditions();
		winConditions.SetBoard(GameBoard);
		winConditions.WinningTileValue = winningTileValue;
		gameController.SetWinCondition(winConditions);
	}

	void Update () {
		gameController.Update();
	}

	/// <summary>
	/// Scene index 0 is the main menu, matching MainMenuBehavior loading 1 for the game.
	/// </summary>
	public void ReturnToMenu() {
		Application.LoadLevel(0);
	}

}
