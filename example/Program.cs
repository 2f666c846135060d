// The start: builds the scene, runs it, and plays the commands read from standard input, one a
// line. Each command but wait is followed by half a second of frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads the command-line options, builds a Scene and drives it from standard input, printing a
/// text picture of the screen on request. Main routes logged errors and exceptions to standard
/// error, lets the scene start, and then hands each command line to Play. Play turns a command into
/// a Scene tap or swipe, an Escape key, a focus change or a wait. It returns false on a malformed
/// command. Show walks the canvas in draw order and groups texts, buttons and marks under the panel
/// that begins them. It then adds the board through ShowBoard and Cell, and a line for hints and
/// audio.
/// </summary>
public static class Program
{
	/// <summary>
	/// Printed, with exit code 2, for an unknown option, for an option without its value, or for a
	/// width that is not an integer.
	/// </summary>
	private const string Usage = "usage: dotnet run --project example -- [--data DIR] [--width PIXELS]";

	public static int Main(string[] args)
	{
		string data = "data";
		int width = 720;
		// Each option consumes its value by advancing i past it, so a trailing --data or --width
		// with nothing after it falls to the usage branch.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length)
				data = args[++i];
			else if (args[i] == "--width" && i + 1 < args.Length && int.TryParse(args[i + 1], out width))
				i++;
			else
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}
		}

		// Resolved against the current directory and set before the scene is built, so any code
		// that reads it while the scene wakes already sees the chosen directory.
		Application.persistentDataPath = Path.GetFullPath(data);
		// Only errors and exceptions are printed; warnings and plain messages are dropped. The
		// exceptions that Scene.Tap catches and logs come out here.
		Application.logMessageReceived += (condition, stackTrace, type) =>
		{
			if (type == LogType.Exception || type == LogType.Error)
				Console.Error.WriteLine(type + ": " + condition + Environment.NewLine + stackTrace);
		};
		Scene scene = new Scene(width);
		Engine.Run(1.5f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped without an echo and run no frames.
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + string.Join(" ", words));
			if (words[0] == "quit")
				break;
			// Play returns false only for an unknown command or bad arguments. Tapping a name that
			// has no tappable button still counts as played.
			if (!Play(scene, words))
				Console.WriteLine("commands: tap NAME | swipe X Y up|down|left|right | back | focus on|off | wait SECONDS | show | quit");
			// Checked after each command and its frames, so a handler that quits the application
			// ends the loop at once.
			if (Application.quitCalled)
			{
				Console.WriteLine("the game has quit");
				break;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns false, and runs no frames, when the command is unknown or its arguments are wrong.
	/// Every other command except wait, show included, is followed by half a second of frames.
	/// </summary>
	private static bool Play(Scene scene, string[] words)
	{
		int x, y;
		float seconds;
		switch (words[0])
		{
		case "tap":
			if (words.Length != 2)
				return false;
			if (!scene.Tap(words[1]))
				Console.WriteLine("no button " + words[1] + " to tap");
			break;
		case "swipe":
			// Checking the direction here keeps Scene.Swipe from throwing its ArgumentException.
			// The cell coordinates are not range-checked.
			if (words.Length != 4 || !int.TryParse(words[1], out x) || !int.TryParse(words[2], out y)
				|| Array.IndexOf(new string[] { "up", "down", "left", "right" }, words[3]) < 0)
				return false;
			scene.Swipe(x, y, words[3]);
			break;
		case "back":
			Engine.KeyDown(KeyCode.Escape);
			break;
		case "focus":
			if (words.Length != 2 || (words[1] != "on" && words[1] != "off"))
				return false;
			Engine.Focus(words[1] == "on");
			break;
		case "wait":
			// The invariant culture makes 0.5 parse the same under any locale. NumberStyles.Float
			// also accepts a sign and an exponent.
			if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				return false;
			Engine.Run(seconds);
			// Returns early so that wait N advances exactly N seconds, without the extra half
			// second.
			return true;
		case "show":
			Console.Write(Show(scene));
			break;
		default:
			return false;
		}
		Engine.Run(0.5f);
		return true;
	}

	/// <summary>
	/// The screen as text: each menu or panel in view with its texts, buttons and marks, then the
	/// board, the hints and the audio.
	/// </summary>
	public static string Show(Scene scene)
	{
		StringBuilder output = new StringBuilder();
		output.AppendLine("screen " + scene.camera.pixelWidth + "x" + scene.camera.pixelHeight + (Time.timeScale == 0f ? ", paused" : ""));
		List<GameObject> order = scene.DrawOrder();
		List<string> texts = new List<string>(), buttons = new List<string>(), shows = new List<string>();
		foreach (GameObject go in order)
		{
			// Skips what is inactive, slid off the canvas, or hidden behind a later panel that is
			// also a blocker. The byPanel check ignores the small blockers, so the buttons under
			// them are still listed.
			if (!Scene.InView(go) || scene.Covered(go, order, true))
				continue;
			// A panel begins a new section, so the lines gathered for the previous section are
			// written first.
			if (scene.panels.Contains(go))
			{
				Flush(output, texts, buttons, shows);
				output.AppendLine("[" + go.name + "]");
			}
			Text text = go.GetComponent<Text>();
			// Labels inside a level button, such as its number, are left out because Describe
			// already reports that button.
			if (text != null && text.text != "" && go.transform.parent.GetComponent<LevelSelectionButton>() == null)
				texts.Add(go.name + " \"" + text.text + "\"");
			Button button = go.GetComponent<Button>();
			if (button != null)
				buttons.Add(Describe(button) + (scene.Covered(go, order) ? " (blocked)" : ""));
			if (scene.marks.Contains(go))
				shows.Add(go.name);
		}
		Flush(output, texts, buttons, shows);

		if (scene.UIM.gameUI.activeInHierarchy)
			ShowBoard(scene, output);
		AudioManager AM = scene.GFM.AM;
		output.AppendLine("hints " + scene.GFM.HM.currentHintCount
			+ " | music " + (AM.musicSource.isPlaying ? AM.musicSource.clip.name + " playing" : "off")
			+ " | sounds " + (AM.soundSource.mute ? "off" : "on" + (AM.soundSource.lastOneShot != null ? ", last " + AM.soundSource.lastOneShot.name : "")));
		return output.ToString();
	}

	private static void Flush(StringBuilder output, List<string> texts, List<string> buttons, List<string> shows)
	{
		if (texts.Count > 0)
			output.AppendLine("  texts: " + string.Join(", ", texts));
		if (buttons.Count > 0)
			output.AppendLine("  buttons: " + string.Join(", ", buttons));
		if (shows.Count > 0)
			output.AppendLine("  shows: " + string.Join(", ", shows));
		texts.Clear();
		buttons.Clear();
		shows.Clear();
	}

	/// <summary>
	/// A level button shows its lock or its stars out of three, so two stars print as the name and
	/// **-. Other buttons add (off) when they are not interactable.
	/// </summary>
	private static string Describe(Button button)
	{
		LevelSelectionButton level = button.GetComponent<LevelSelectionButton>();
		if (level != null)
			return button.gameObject.name + (level.locked ? " locked" : " " + new string('*', level.stars) + new string('-', 3 - level.stars));
		return button.gameObject.name + (button.interactable ? "" : " (off)");
	}

	/// <summary>
	/// The board a row a line from the top, with the ball and the hint's next swipe.
	/// </summary>
	private static void ShowBoard(Scene scene, StringBuilder output)
	{
		GameManager GM = scene.GM;
		if (GM.gameTiles == null)
			return;
		// The first dimension is used for both axes, so the grid is read as square.
		int size = GM.gameTiles.GetLength(0);
		Transform board = scene.GFM.gameParent.transform;
		output.AppendLine("board " + size + "x" + size + " at " + (Vector2)board.position + " scale " + board.localScale.x.ToString("0.00", CultureInfo.InvariantCulture)
			+ (GM.playing ? ", playing" : ""));
		// Rows run from the top, y = size - 1, down to 0, so up on the board is up in the text.
		for (int y = size - 1; y >= 0; y--)
		{
			StringBuilder row = new StringBuilder("  " + y + " |");
			for (int x = 0; x < size; x++)
				row.Append(" " + Cell(GM.gameTiles[x, y]));
			output.AppendLine(row.Append(" |").ToString());
		}
		StringBuilder columns = new StringBuilder("     ");
		for (int x = 0; x < size; x++)
			columns.Append(" " + x + "  ");
		output.AppendLine(columns.ToString());

		if (GM.ball.activeInHierarchy)
		{
			Vector3 ball = GM.ball.transform.localPosition;
			output.AppendLine("  ball at " + Mathf.RoundToInt(ball.x) + "," + Mathf.RoundToInt(ball.y) + (GM.ball.GetComponent<BallScript>().moving ? ", rolling" : ""));
		}
		if (GM.end.transform.Find("Hint").gameObject.activeInHierarchy)
			output.AppendLine("  the end carries a hint");
		if (GM.hand.activeInHierarchy)
		{
			// In a level of type 2 the hinted move comes from movingMove, otherwise from move. The
			// printed line can be typed back as a swipe command.
			MovesHistory move = GM.typeOfThisLevel == 2 ? new MovesHistory(GM.movingMove.id, GM.movingMove.move) : GM.move;
			Vector3 tile = GM.FindGameObjectFromID(move.id).transform.localPosition;
			output.AppendLine("  hint: swipe " + Mathf.RoundToInt(tile.x) + " " + Mathf.RoundToInt(tile.y) + " " + new string[] { "up", "right", "down", "left" }[move.move]);
		}
	}

	/// <summary>
	/// A cell is three characters: the tile's shape and exits (S and E with the way out, # an empty
	/// block, . a hole, blank where a tile has gone), then * for a star and = for a tile that cannot move.
	/// </summary>
	private static string Cell(GameObject go)
	{
		if (go == null)
			return " . ";
		if (!go.activeInHierarchy)
			return "   ";
		Tiles tile = go.GetComponent<Tiles>();
		// Indexed by exit number: 0 up, 1 right, 2 down, 3 left. The hint's move numbers use the
		// same order.
		string way = "^>v<";
		string shape;
		switch (tile.id)
		{
		case 2:
			return "S" + way[Array.IndexOf(tile.exits, true)] + " ";
		case 3:
			return "E" + way[Array.IndexOf(tile.exits, true)] + " ";
		case 4:
			shape = tile.exits[0] ? "│" : "─";
			break;
		case 5:
			// With the up exit open, an open right gives └ and otherwise ┘. Without it, an open
			// right gives ┌ and otherwise ┐.
			shape = tile.exits[0] ? (tile.exits[1] ? "└" : "┘") : (tile.exits[1] ? "┌" : "┐");
			break;
		default:
			shape = "#";
			break;
		}
		Transform star = go.transform.Find("Star");
		// For example, a movable corner open up and right with its star showing prints └* followed
		// by a space.
		return shape + (star != null && star.gameObject.activeSelf ? "*" : " ") + (tile.movable ? " " : "=");
	}
}
