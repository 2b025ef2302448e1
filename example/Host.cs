// The host's part that Unity would play: the frame loop, and the player's mouse and buttons as typed
// commands, one a line, each followed by the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Tile16_Unity_Testable;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	/// <summary>
	/// Frames that a move runs, 0.5 s of game time, so that a held tile follows the mouse.
	/// </summary>
	private const int MoveFrames = 25;
	/// <summary>
	/// The game scene's commands, each with its count of numbers.
	/// </summary>
	private static readonly string[] GameCommands = { "press 2", "move 2", "release 0", "wait 1", "new 0", "menu 0" };

	public static void Main() {
		Start();
		Console.Write(Screen());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			if (Execute(line) && !Engine.QuitRequested) Console.Write(Screen());
		}
	}

	public static void Start() {
		Engine.Boot(Scenes.Menu, Scenes.Game);
	}

	/// <summary>
	/// Runs one command, at least one frame; an unknown command or a bad number is printed and
	/// skipped, and gives false.
	/// </summary>
	public static bool Execute(string line) {
		var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return false;
		var menu = Find<MainMenuBehavior>();
		var game = Find<GameControllerBehavior>();
		var command = words[0] + " " + (words.Length - 1);
		int x = 0, y = 0, frames = 1;
		float seconds = 0f;
		var numbers = command == "wait 1"
			? float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f && float.IsFinite(seconds)
			: (command != "press 2" && command != "move 2") || (int.TryParse(words[1], out x) && int.TryParse(words[2], out y));
		if (menu != null && command == "start 0") menu.gameObject.SendMessage("StartGame");
		else if (menu != null && command == "quit 0") menu.gameObject.SendMessage("QuitGame");
		else if (game == null || Array.IndexOf(GameCommands, command) < 0) {
			Console.WriteLine("unknown command: " + line);
			return false;
		} else if (!numbers) {
			Console.WriteLine("bad number: " + line);
			return false;
		} else if (command == "new 0") game.gameObject.SendMessage("NewGame");
		else if (command == "menu 0") game.gameObject.SendMessage("ReturnToMenu");
		else if (command == "release 0") Engine.MouseUp();
		else if (command == "wait 1") frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
		else {
			Input.mousePosition = Camera.main.WorldToScreenPoint(CellCentre(x, y));
			if (command == "press 2") Engine.MouseDown();
			else frames = MoveFrames;
		}
		Run(frames);
		return true;
	}

	/// <summary>
	/// A frame that loads a scene is followed by one frame of the new scene, so the screen shows it.
	/// </summary>
	private static void Run(int frames) {
		for (int i = 0; i < frames; i++)
			if (Engine.Frame()) frames = i + 2;
	}

	private static Vector2 CellCentre(int x, int y) {
		return GameConstants.gridLowerLeftCorner + new Vector2((x + 0.5f) * Scenes.TileWidth, (y + 0.5f) * Scenes.TileWidth);
	}

	public static T Find<T>() where T : Component {
		foreach (var go in Engine.Live()) {
			var found = go.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// The menu's buttons, or the board, top row first, with the label of each visible tile in its
	/// cell, the tiles off the grid, the progress bar's fill and the active sequence.
	/// </summary>
	public static string Screen() {
		var screen = new StringBuilder();
		if (Find<MainMenuBehavior>() != null) return "Tile16: [start] [quit]\n";
		var cells = new string[4, 4];
		var offGrid = new List<string>();
		foreach (var go in Engine.Live()) {
			if (go.tag != "Tile" || !go.GetComponent<SpriteRenderer>().enabled) continue;
			var at = (Vector2)go.transform.position - GameConstants.gridLowerLeftCorner;
			int x = (int)Math.Floor(at.x / Scenes.TileWidth), y = (int)Math.Floor(at.y / Scenes.TileWidth);
			var label = go.transform.GetChild(0).gameObject.GetComponent<TextMesh>().text;
			if (x >= 0 && x < 4 && y >= 0 && y < 4) cells[x, y] = label;
			else offGrid.Add(label + " at " + x + " " + y);
		}
		for (int y = 3; y >= 0; y--) {
			for (int x = 0; x < 4; x++) screen.Append((cells[x, y] ?? ".").PadLeft(3));
			screen.AppendLine();
		}
		foreach (var tile in offGrid) screen.AppendLine("off the grid: " + tile);
		screen.AppendLine("progress bar: " + Find<Image>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
		var controller = Find<GameControllerBehavior>();
		if (controller.WinSequence.activeSelf) screen.AppendLine("win");
		if (controller.LoseSequence.activeSelf) screen.AppendLine("lose");
		return screen.ToString();
	}
}
