/*
 * Plays the whole game through Host's typed commands and checks both the rules' Board and the
 * printed screen. The constructor sends Console output into a StringWriter, boots the engine and
 * runs start, so each test begins on a fresh game scene after its first frame; Dispose puts the
 * console back. Run clears the captured output before each command, so what it returns holds that
 * command's prints followed by the screen. Put adds tiles straight to the live board and then has
 * the scene follow it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Tile16_Decoupled;
using UnityEngine;
using Xunit;

/// <summary>
/// What the player does in the game, driven through the example's scenes and the engine's
/// stand-in by the player's commands.
/// </summary>
public class GameTests : IDisposable {
	/// <summary>
	/// Kept so Dispose can restore the real console after the redirect.
	/// </summary>
	private readonly TextWriter console = Console.Out;
	private readonly StringWriter output = new StringWriter();
	private readonly string started;

	public GameTests() {
		Console.SetOut(output);
		Host.Start();
		// Loading the game takes one frame, and Host runs one more frame of the new scene, so this
		// output already holds the first wave.
		started = Run("start");
	}

	public void Dispose() {
		Console.SetOut(console);
	}

	private static Board GameBoard {
		get { return Host.Find<GameControllerBehavior>().GameBoard; }
	}

	/// <summary>
	/// What the command printed, then the screen.
	/// </summary>
	private string Run(string command) {
		output.GetStringBuilder().Clear();
		Assert.True(Host.Execute(command));
		return output + Host.Screen();
	}

	private static string Cell(string screen, int x, int y) {
		// Keeps only the four board rows, each of four right-aligned cells that are "." or a
		// number; the top row comes first, so y = 0 reads rows[3].
		var rows = screen.Split('\n').Where(line => Regex.IsMatch(line, @"^( +(\.|\d+)){4}$")).ToArray();
		return rows[3 - y].Split(' ', StringSplitOptions.RemoveEmptyEntries)[x];
	}

	/// <summary>
	/// Two free cells side by side, left one first.
	/// </summary>
	private static Point FreePair() {
		// Scans from the bottom row, with x stopping at 2 so that x + 1 stays on the board.
		for (int y = 0; y < 4; y++)
			for (int x = 0; x < 3; x++)
				if (GameBoard.TileNotExists(new Point(x, y)) && GameBoard.TileNotExists(new Point(x + 1, y)))
					return new Point(x, y);
		throw new InvalidOperationException("no free pair");
	}

	private static void Put(int value, int x, int y) {
		GameBoard.AddTile(new Tile(value), new Point(x, y));
		// The tile goes onto the rules' board directly, so UpdateBoard is called to bring the
		// scene in line before the next command.
		Host.Find<BoardUpdaterBehavior>().UpdateBoard();
	}

	private string Press(Point at) {
		return Run("press " + at.X + " " + at.Y);
	}

	/// <summary>
	/// The mouse goes to the cell right of at.
	/// </summary>
	private string MoveRight(Point at) {
		// A move runs 25 frames, so a held tile follows the mouse onto the target cell.
		return Run("move " + (at.X + 1) + " " + at.Y);
	}

	/// <summary>
	/// A drag from at to the cell on its right.
	/// </summary>
	private string Drag(Point at) {
		Press(at);
		MoveRight(at);
		return Run("release");
	}

	/// <summary>
	/// The cell at and the one on its right, on the board and on the screen: a value, or "." for a
	/// free cell.
	/// </summary>
	private static void AssertCells(string screen, Point at, string left, string right) {
		foreach (var cell in new[] { at, new Point(at.X + 1, at.Y) }) {
			var expected = cell.Equals(at) ? left : right;
			Assert.Equal(expected, GameBoard.TileExists(cell) ? GameBoard.GetTile(cell).ToString() : ".");
			Assert.Equal(expected, Cell(screen, cell.X, cell.Y));
		}
	}

	[Fact]
	public void StartLoadsTheGameWhoseFirstFrameSpawnsAWaveOfOnes() {
		var screen = started;
		Assert.Contains("sound: next wave", screen);
		// The first wave places 2 to 4 tiles, each showing 1 on the screen.
		Assert.InRange(GameBoard.TileCount(), 2, 4);
		for (int x = 0; x < 4; x++)
			for (int y = 0; y < 4; y++)
				Assert.Equal(GameBoard.TileExists(new Point(x, y)) ? "1" : ".", Cell(screen, x, y));
		foreach (var tile in Engine.Live().Where(go => go.tag == "Tile"))
			Assert.Equal(new Color32(220, 20, 60, 255), tile.GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void ADragToAFreeNeighbouringCellMovesTheTile() {
		var at = FreePair();
		Put(5, at.X, at.Y);
		AssertCells(Drag(at), at, ".", "5");
	}

	[Fact]
	public void ADragOntoAnEqualTileMergesThemAndOntoAnUnequalOneChangesNothing() {
		var at = FreePair();
		Put(3, at.X, at.Y);
		Put(3, at.X + 1, at.Y);
		Press(at);
		// The merge happens while the tile is held, before any release: the combine sound is
		// printed by the move itself.
		var merged = MoveRight(at);
		Assert.Contains("sound: combine", merged);
		AssertCells(merged, at, ".", "4");
		// Puts a 3 on the cell the merge emptied; dragging it onto the 4 must change neither cell.
		Run("release");

		Put(3, at.X, at.Y);
		AssertCells(Drag(at), at, "3", "4");
	}

	[Fact]
	public void ATileHeldWhenAWaveComesGoesBackToWhereItWasPickedUp() {
		var at = FreePair();
		Put(5, at.X, at.Y);
		Press(at);
		Assert.Equal("5", Cell(MoveRight(at), at.X + 1, at.Y));
		// Five seconds is 250 frames, long enough for the next wave, which must put the held tile
		// back on the cell where it was picked up.
		var screen = Run("wait 5");
		Assert.Contains("sound: next wave", screen);
		Assert.Equal("5", Cell(screen, at.X, at.Y));
		Run("release");
		Assert.Equal(5, GameBoard.GetTile(at).GetValue());
		Assert.Equal("5", Cell(Host.Screen(), at.X, at.Y));
	}

	[Fact]
	public void WaitingWithoutMergingFillsTheBoardAndLoses() {
		// Sixty seconds of waves with no merges fill the board; the screen's last line reports the
		// loss.
		var screen = Run("wait 60");
		Assert.True(GameBoard.IsFull());
		Assert.Contains("sound: lose", screen);
		Assert.EndsWith("lose\n", screen.Replace("\r", ""));
		// After the loss a press picks nothing up, so no pick-up sound is printed.
		Assert.DoesNotContain("pick up", Run("press 0 0"));
	}

	[Fact]
	public void TwoFifteensMergedIntoSixteenWinOnce() {
		var at = FreePair();
		Put(15, at.X, at.Y);
		Put(15, at.X + 1, at.Y);
		Press(at);
		// The output of both commands is joined, so the win sound must appear only once across the
		// move and the second that follows.
		var screen = MoveRight(at) + Run("wait 1");
		Assert.Equal("16", Cell(screen, at.X + 1, at.Y));
		Assert.Single(Regex.Matches(screen, "sound: win"));
		Assert.EndsWith("win\n", screen.Replace("\r", ""));
	}

	[Fact]
	public void NewClearsTheGameMenuLoadsTheMenuAndQuitEndsTheProgram() {
		Run("wait 60");
		var screen = Run("new");
		Assert.DoesNotContain("lose", screen);
		Assert.InRange(GameBoard.TileCount(), 2, 4);
		// After "new", the board holds only a fresh wave of 1s, and the scene has one tile object
		// per tile on the board, so no tiles from the lost game remain.
		Assert.Equal(GameBoard.TileCount(), Enumerable.Range(0, 16).Count(i => Cell(screen, i % 4, i / 4) == "1"));
		Assert.Equal(GameBoard.TileCount(), Engine.Live().Count(go => go.tag == "Tile"));

		// Main boots again on the menu; start spawns one wave, menu goes back, quit ends the loop
		// before the last start is read, so the menu's screen is the last thing printed.
		Console.SetIn(new StringReader("start\nmenu\nquit\nstart\n"));
		output.GetStringBuilder().Clear();
		Host.Main();
		var session = output.ToString().Replace("\r", "");
		Assert.Single(Regex.Matches(session, "sound: next wave"));
		Assert.EndsWith("Tile16: [start] [quit]\n", session);
	}
}
