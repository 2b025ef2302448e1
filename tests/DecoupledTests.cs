/*
 * Tests the game's rules without the engine: the board's placing, popping and list of newly
 * created tiles, the mover's moves and merges, the spawner's counts and values, the wave
 * controller's waves and the win conditions. Each test builds its own 4 by 4 Board and fills cells
 * row by row with the point (i % 4, i / 4), so i = 5 lands on (1, 1). Several tests call
 * PopNewlyCreatedTiles right after their setup, so a later call sees only the tiles that the code
 * under test added.
 */
using System.Linq;
using Tile16_Decoupled;
using Xunit;

// The game's scenes, the engine's stand-in and the rules' statics are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoardTests {
	[Fact]
	public void AddTileOnAnOccupiedOrOffBoardPointThrowsAndLeavesTheBoardAsItWas() {
		var board = new Board(4, 4);
		board.AddTile(new Tile(2), new Point(1, 1));
		Assert.Throws<BoardLocationOccupiedException>(() => board.AddTile(new Tile(3), new Point(1, 1)));
		Assert.Throws<InvalidBoardCoordinatesException>(() => board.AddTile(new Tile(3), new Point(4, 0)));
		// Both failed adds must leave the first tile alone: one tile, 16 cells less 1 gives 15
		// free, and only that tile is queued as newly created.
		Assert.Equal(1, board.TileCount());
		Assert.Equal(15, board.NumberOfUnoccupiedSpace());
		Assert.Equal(2, board.GetTile(new Point(1, 1)).GetValue());
		Assert.Equal(2, board.GetBiggestTileValue());
		Assert.Single(board.PopNewlyCreatedTiles());
	}

	[Fact]
	public void GetTileAndPopTileOnAFreePointThrow() {
		var board = new Board(4, 4);
		Assert.Throws<BoardLocationNotOccupiedException>(() => board.GetTile(new Point(0, 0)));
		Assert.Throws<BoardLocationNotOccupiedException>(() => board.PopTile(new Point(0, 0)));
	}

	[Fact]
	public void HasDuplicateNeedsTwoEqualValuesAndIsFullEveryCell() {
		var board = new Board(4, 4);
		// Values 1 to 16 fill row 0 first, so i = 5 puts a 6 on (1, 1) and no two values match.
		for (int i = 0; i < 16; i++) board.AddTile(new Tile(i + 1), new Point(i % 4, i / 4));
		Assert.True(board.IsFull());
		Assert.False(board.HasDuplicate());
		// (1, 0) held a 2; a 1 in its place makes a pair with the 1 on (0, 0).
		board.PopTile(new Point(1, 0));
		board.AddTile(new Tile(1), new Point(1, 0));
		Assert.True(board.HasDuplicate());
		// Popping (0, 0) takes away one of the two 1s, so the pair is gone and a cell is free.
		board.PopTile(new Point(0, 0));
		Assert.False(board.IsFull());
		Assert.False(board.HasDuplicate());
	}

	[Fact]
	public void TheBiggestValueNeverFallsWhenTilesArePopped() {
		var board = new Board(4, 4);
		board.AddTile(new Tile(7), new Point(0, 0));
		board.AddTile(new Tile(3), new Point(1, 0));
		board.PopTile(new Point(0, 0));
		// Only the 3 is left on the board, yet the test expects the biggest value to stay 7.
		Assert.Equal(7, board.GetBiggestTileValue());
	}

	[Fact]
	public void PopNewlyCreatedTilesHandsEachAddedTileOverOnce() {
		var board = new Board(4, 4);
		board.AddTile(new Tile(1), new Point(0, 0));
		board.AddTileToRandomLocation(new Tile(2));
		var first = board.PopNewlyCreatedTiles();
		// The values are sorted because the random cell leaves the order in which the two come
		// back unknown; every key must still be a point that holds a tile.
		Assert.Equal(new[] { 1, 2 }, first.Values.Select(t => t.GetValue()).OrderBy(v => v));
		Assert.True(first.Keys.All(board.TileExists));
		board.AddTile(new Tile(3), new Point(3, 3));
		Assert.Equal(new[] { 3 }, board.PopNewlyCreatedTiles().Values.Select(t => t.GetValue()));
		// A second pop with no add in between gives nothing, so each tile is handed over only
		// once.
		Assert.Empty(board.PopNewlyCreatedTiles());
	}
}

public class TileMoverTests {
	/// <summary>
	/// Says there is no path for any pair of points, so a move that still happened would show that
	/// the mover ignored it.
	/// </summary>
	private class RefusingPathFinder : BoardPathFinder {
		public bool PathExists(Point from, Point to) {
			return false;
		}
	}

	private readonly Board board = new Board(4, 4);
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a fresh board and a mover on it.
	/// </summary>
	private readonly TileMover mover;

	public TileMoverTests() {
		mover = new TileMover(board);
	}

	[Fact]
	public void AMoveToAFreeCellMovesTheTile() {
		board.AddTile(new Tile(2), new Point(0, 0));
		mover.Move(new Point(0, 0), new Point(1, 0));
		Assert.True(board.TileNotExists(new Point(0, 0)));
		Assert.Equal(2, board.GetTile(new Point(1, 0)).GetValue());
	}

	[Fact]
	public void TwoEqualTilesBecomeOneOfTheNextValueAtTheTarget() {
		board.AddTile(new Tile(3), new Point(0, 0));
		board.AddTile(new Tile(3), new Point(2, 1));
		// The cells are not neighbours, (0, 0) to (2, 1), and the merge still happens with no path
		// finder set.
		mover.Move(new Point(0, 0), new Point(2, 1));
		Assert.Equal(1, board.TileCount());
		Assert.Equal(4, board.GetTile(new Point(2, 1)).GetValue());
	}

	[Fact]
	public void UnequalTilesLeaveTheBoardUnchanged() {
		board.AddTile(new Tile(3), new Point(0, 0));
		board.AddTile(new Tile(4), new Point(1, 0));
		mover.Move(new Point(0, 0), new Point(1, 0));
		Assert.Equal(3, board.GetTile(new Point(0, 0)).GetValue());
		Assert.Equal(4, board.GetTile(new Point(1, 0)).GetValue());
	}

	[Fact]
	public void APathFinderThatRefusesStopsTheMove() {
		board.AddTile(new Tile(2), new Point(0, 0));
		mover.SetPathFinder(new RefusingPathFinder());
		mover.Move(new Point(0, 0), new Point(1, 0));
		Assert.True(board.TileExists(new Point(0, 0)));
		Assert.True(board.TileNotExists(new Point(1, 0)));
	}
}

public class TileSpawnerTests {
	[Fact]
	public void TheCountIsClampedToTheFreeCells() {
		var board = new Board(4, 4);
		// Fourteen tiles fill rows 0 to 2 plus (0, 3) and (1, 3), leaving 2 free cells, so a spawn
		// of 4 can place only 2.
		for (int i = 0; i < 14; i++) board.AddTile(new Tile(i + 1), new Point(i % 4, i / 4));
		new TileSpawner(board).Spawn(4);
		Assert.True(board.IsFull());
	}

	[Fact]
	public void WithNoPairOnTheBoardASpawnCopiesATileCappedAtTheMaxSoThatTwoLeaveAPair() {
		var board = new Board(4, 4);
		board.AddTile(new Tile(9), new Point(0, 0));
		// Clears the 9 from the new-tile list, so the pop below sees only the spawned tiles.
		board.PopNewlyCreatedTiles();
		var spawner = new TileSpawner(board);
		spawner.SetMinSpawnTileValue(1);
		spawner.SetMaxSpawnTileValue(5);
		spawner.Spawn(2);
		// The board holds no pair and its only tile is 9, above the max of 5, so the test expects
		// both tiles at 5, the max; two of them make the pair checked next.
		Assert.Equal(new[] { 5, 5 }, board.PopNewlyCreatedTiles().Values.Select(t => t.GetValue()));
		Assert.True(board.HasDuplicate());
	}
}

public class WaveControllerTests {
	/// <summary>
	/// Gives the win conditions and the wave controller the same board, sets the winning value,
	/// then starts a new game.
	/// </summary>
	private static WaveController NewWaveController(Board board, int winningValue) {
		var winConditions = new WinConditions();
		winConditions.SetBoard(board);
		winConditions.WinningTileValue = winningValue;
		var waveController = new WaveController();
		waveController.SetBoard(board);
		waveController.SetWinConditions(winConditions);
		waveController.InitializeNewGame();
		return waveController;
	}

	[Fact]
	public void AMaxTileSpawnCountBelowOneThrows() {
		Assert.Throws<InvalidMaxTileSpawnCountException>(() => new WaveController().MaxTileSpawnCount = 0);
	}

	/// <summary>
	/// The bound is the biggest tile less 3, at least 1: 5 for a biggest of 8, 1 for a biggest of 2.
	/// </summary>
	[Fact]
	public void NextWaveSpawnsTwoToMaxTilesNoneAboveTheBoundFromTheBiggestTile() {
		// Each case runs 10 times because the count and the values of a wave are random.
		foreach (var biggest in new[] { 8, 2 })
			for (int i = 0; i < 10; i++) {
				var board = new Board(4, 4);
				board.AddTile(new Tile(biggest), new Point(0, 0));
				board.PopNewlyCreatedTiles();
				var waveController = NewWaveController(board, 16);
				waveController.MaxTileSpawnCount = 3;
				Assert.True(waveController.NextWave());
				var spawned = board.PopNewlyCreatedTiles().Values.Select(t => t.GetValue()).ToList();
				// With MaxTileSpawnCount 3, a wave must add 2 or 3 tiles.
				Assert.InRange(spawned.Count, 2, 3);
				Assert.All(spawned, value => Assert.InRange(value, 1, System.Math.Max(biggest - 3, 1)));
			}
	}

	[Fact]
	public void NextWaveOnAFullOrWonBoardReturnsFalseAndSpawnsNothing() {
		var full = new Board(4, 4);
		// Values 1 to 16 stay below the winning 20, so the wave is refused only because no cell is
		// free.
		for (int i = 0; i < 16; i++) full.AddTile(new Tile(i + 1), new Point(i % 4, i / 4));
		Assert.False(NewWaveController(full, 20).NextWave());

		var won = new Board(4, 4);
		won.AddTile(new Tile(16), new Point(0, 0));
		won.PopNewlyCreatedTiles();
		// A 16 with a winning value of 16 is a won game, so the wave is refused and adds no tile.
		Assert.False(NewWaveController(won, 16).NextWave());
		Assert.Empty(won.PopNewlyCreatedTiles());
	}
}

public class WinConditionsTests {
	/// <summary>
	/// Puts value on (0, 0) and, when fill is set, 1s on the other 15 cells; the status is worked
	/// out from the biggest tile against a winning value of 16.
	/// </summary>
	private static WinConditions WithTile(int value, bool fill) {
		var board = new Board(4, 4);
		board.AddTile(new Tile(value), new Point(0, 0));
		for (int i = 1; fill && i < 16; i++) board.AddTile(new Tile(1), new Point(i % 4, i / 4));
		var winConditions = new WinConditions();
		winConditions.SetBoard(board);
		winConditions.WinningTileValue = 16;
		winConditions.UpdateStatusByBiggestTileValue();
		return winConditions;
	}

	[Fact]
	public void AWinningValueBelowOneThrows() {
		Assert.Throws<InvalidWinningTileValueException>(() => new WinConditions().WinningTileValue = 0);
	}

	[Fact]
	public void TheGameIsWonWhenTheBiggestTileEqualsTheWinningValue() {
		// The biggest tile is 15, so the game is not won; 16 wins.
		Assert.False(WithTile(15, false).GameWon);
		var won = WithTile(16, false);
		Assert.True(won.GameWon);
		Assert.False(won.NotWinningButNotGameOver());
	}

	[Fact]
	public void AFullBoardThatIsNotWonIsGameOverButDidntWin() {
		// The fifteen 1s form pairs, yet a full board that is not won still counts as game over.
		var lost = WithTile(15, true);
		Assert.True(lost.GameOverButDidntWin());
		Assert.False(lost.NotWinningButNotGameOver());
		Assert.False(WithTile(16, true).GameOverButDidntWin());
	}
}
