/*
 * xUnit tests that drive the game controller, the snapping grid and the tile controller through
 * mediators that log calls or hold positions and velocities, so the asserts read that state back.
 * The game controller fixture counts waves by the number of next-wave sound calls the mediator
 * logged, and it checks the countdown through the static GameController.Time.
 */
using System.Collections.Generic;
using Tile16_Decoupled;
using Tile16_Unity_Testable;
using UnityEngine;
using Xunit;

public class GameControllerTests {
	private class RecordingMediator : GameControllerMediator {
		public readonly List<string> Calls = new List<string>();
		/// <summary>
		/// Read by GetDeltaTime, so each Update advances the countdown by this amount; one second
		/// unless a test changes it.
		/// </summary>
		public float DeltaTime = 1f;

		public void Initialize() { Calls.Add("Initialize"); }
		public void UpdateBoard() { Calls.Add("UpdateBoard"); }
		public void PlayNextWaveSfx() { Calls.Add("PlayNextWaveSfx"); }
		public void PlayWinSfx() { Calls.Add("PlayWinSfx"); }
		public void PlayLoseSfx() { Calls.Add("PlayLoseSfx"); }
		public void EnableWinAnimation() { Calls.Add("EnableWinAnimation"); }
		public void EnableLoseAnimation() { Calls.Add("EnableLoseAnimation"); }
		public void DisableWinAnimation() { Calls.Add("DisableWinAnimation"); }
		public void DisableLoseAnimation() { Calls.Add("DisableLoseAnimation"); }
		public float GetDeltaTime() { return DeltaTime; }
	}

	private readonly RecordingMediator mediator = new RecordingMediator();
	private readonly GameController controller = new GameController();

	/// <summary>
	/// A new game on a board that holds a pair, with the game's own wave controller and win
	/// conditions, after the first frame's wave.
	/// </summary>
	public GameControllerTests() {
		// Tiles at (0,0) and (1,0) both hold 1, so the board holds a pair. The Update after the
		// wiring runs the first frame, and clearing the log leaves only calls made by the test.
		controller.SetMediator(mediator);
		controller.NewGame();
		controller.GameBoard.AddTile(new Tile(1), new Point(0, 0));
		controller.GameBoard.AddTile(new Tile(1), new Point(1, 0));
		var winConditions = new WinConditions();
		winConditions.SetBoard(controller.GameBoard);
		winConditions.WinningTileValue = 16;
		controller.SetWinCondition(winConditions);
		controller.SetWaveController(NewWaveController(winConditions));
		controller.Update();
		mediator.Calls.Clear();
	}

	private WaveController NewWaveController(WinConditions winConditions) {
		var waveController = new WaveController();
		waveController.SetBoard(controller.GameBoard);
		waveController.SetWinConditions(winConditions);
		waveController.InitializeNewGame();
		return waveController;
	}

	private int Waves() {
		// Each wave plays the next-wave sound once, so counting those calls counts the waves.
		return mediator.Calls.FindAll(call => call == "PlayNextWaveSfx").Count;
	}

	[Fact]
	public void TheCountdownRunsDownByTheDeltaTimeAndAtExactlyZeroTheNextWaveComes() {
		Assert.Equal(GameController.WaveTimeOut, GameController.Time);
		// With steps of 2, two updates leave WaveTimeOut - 4 and no wave. The third reaches
		// WaveTimeOut - 6, where a wave comes and the timer is reset to WaveTimeOut.
		mediator.DeltaTime = 2f;
		controller.Update();
		controller.Update();
		Assert.Equal(GameController.WaveTimeOut - 4f, GameController.Time);
		Assert.Equal(0, Waves());
		controller.Update();
		Assert.Equal(1, Waves());
		Assert.Equal(GameController.WaveTimeOut, GameController.Time);
	}

	[Fact]
	public void AWaveComesAtOnceWhenTheBoardHoldsNoPair() {
		var board = controller.GameBoard;
		// Index i walks a 4x4 grid as (i % 4, i / 4). Starting at 1 keeps only the tile at (0,0),
		// so its partner at (1,0) is removed.
		for (int i = 1; i < 16; i++)
			if (board.TileExists(new Point(i % 4, i / 4))) board.PopTile(new Point(i % 4, i / 4));
		// A step this small leaves the countdown far from zero, so the wave here comes from the
		// missing pair.
		mediator.DeltaTime = 0.02f;
		controller.Update();
		Assert.Equal(1, Waves());
	}

	[Fact]
	public void PauseTimerHoldsTheCountdownAndASecondCallLetsItRun() {
		// PauseTimer toggles: the first call stops the one-second step, and the second call lets
		// it run again.
		controller.PauseTimer();
		controller.Update();
		Assert.Equal(GameController.WaveTimeOut, GameController.Time);
		controller.PauseTimer();
		controller.Update();
		Assert.Equal(GameController.WaveTimeOut - 1f, GameController.Time);
	}

	[Fact]
	public void SetWaveControllerNullKeepsTheControllerAlreadySet() {
		controller.SetWaveController(null);
		// Forcing the countdown to zero shows the wave controller from the fixture is still in
		// place.
		GameController.Time = 0f;
		controller.Update();
		Assert.Equal(1, Waves());
	}
}

public class TileSnappingGridTests {
	private readonly TileSnappingGrid grid = new TileSnappingGrid();

	public TileSnappingGridTests() {
		// Sides of 2 over 4x4 cells span 0 to 8 on each axis.
		grid.SetTileSideLength(2f);
		grid.InitializeGridWithDimensions(4, 4);
	}

	[Fact]
	public void APositionInsideSnapsToItsCellCentreAndOneOutsideOrOnTheFarEdgeComesBackUnchanged() {
		// (2.6, 5.2) lies in cell (1, 2), which covers x 2 to 4 and y 4 to 6, so it snaps to that
		// cell's centre (3, 5).
		var snapped = grid.GetSnappingPosition(new Vector2(2.6f, 5.2f));
		Assert.Equal(3f, snapped.x);
		Assert.Equal(5f, snapped.y);
		// The cases are negative x, y past 8, and x exactly 8. That shows the far edge counts as
		// outside.
		foreach (var outside in new[] { new Vector2(-0.4f, 1f), new Vector2(1f, 8.5f), new Vector2(8f, 1f) }) {
			var same = grid.GetSnappingPosition(outside);
			Assert.Equal(outside.x, same.x);
			Assert.Equal(outside.y, same.y);
		}
	}

	[Fact]
	public void GetSnappingPointGivesTheCellOfAPosition() {
		Assert.Equal(new Point(1, 2), grid.GetSnappingPoint(new Vector2(2.6f, 5.2f)));
	}
}

public class TileControllerTests {
	private class RecordingMediator : TileControllerMediator {
		public Vector2 Position, Velocity;

		public Vector2 GetPosition() { return Position; }
		public void SetPosition(Vector2 vector2) { Position = vector2; }
		public float GetScaleX() { return 1f; }
		public float GetBoundSizeX() { return 1f; }
		public void SetRendererInactive() { }
		public void PlayPickUpAnimation() { }
		public void PlayPickUpSfx() { }
		public void PlayDropSfx() { }
		public void PlayDropAnimation() { }
		public void PlayCombineSfx() { }
		public void PlaySpawnAnimation() { }
		public void SetColliderSize(Vector2 vector2) { }
		public Vector2 GetVelocity() { return Velocity; }
		public void SetVelocity(Vector2 velocity) { Velocity = velocity; }
		public void KinematicUnset() { }
		public void KinematicSet() { }
		public void UpdateBoard() { }
		public void DestroyCollisionObjects() { }
		public void DestroySelf() { }
	}

	[Fact]
	public void FollowMouseCapsTheSpeedAtMaxSpeedTowardTheMouse() {
		var mediator = new RecordingMediator { Position = new Vector2(1f, 1f) };
		var tile = new TileController { IsPickedUp = true };
		tile.SetMediator(mediator);
		// The offset (0.3, 0.4) gives velocity (6, 8), twenty times the offset and not capped. The
		// farther offset (3, 4) gives MaxSpeed along the unit direction (0.6, 0.8).
		tile.FollowMouse(new Vector2(1.3f, 1.4f));
		Assert.Equal(6f, mediator.Velocity.x, 3);
		Assert.Equal(8f, mediator.Velocity.y, 3);
		tile.FollowMouse(new Vector2(4f, 5f));
		Assert.Equal(tile.MaxSpeed * 0.6f, mediator.Velocity.x, 3);
		Assert.Equal(tile.MaxSpeed * 0.8f, mediator.Velocity.y, 3);
	}
}
