using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the program starts it, on a data folder of its own, driven as a player would.
/// </summary>
public class Play : IDisposable
{
	/// <summary>
	/// A level a mode, 3x3: the start's way right is open once the straight below the gap moves up.
	/// The star level's three tiles on that path carry stars.
	/// </summary>
	public const string Classic = "03010210000500101411400000000300";
	public const string Star = "13000210000005001101041114001000000003000";
	public const string Moving = "23010210000500101411400000000300";
	public const string OneLevelEach = Classic + "\n" + Star + "\n" + Moving + "\n";
	public const string OneHintEach = "0040\n1040\n2040421\n";

	public Scene scene;
	public string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public List<string> errors = new List<string>();

	public GameFlowManager GFM { get { return scene.GFM; } }
	public GameManager GM { get { return scene.GM; } }
	public UIManager UIM { get { return scene.UIM; } }
	public Save save { get { return SaveManager.ReturnSaveFile(); } }

	/// <summary>
	/// A start as a new process makes it: nothing kept in memory, only what is on disk.
	/// </summary>
	public Play Start(int width = 720, int starsForClassicMode = 21, int starsForMovingMode = 42)
	{
		Engine.Reset();
		LevelManager.classicLevelsList.Clear();
		LevelManager.starLevelsList.Clear();
		LevelManager.movingLevelsList.Clear();
		AdManager.rewardAvailable = true;
		Application.persistentDataPath = data;
		Application.logMessageReceived += (condition, stackTrace, type) =>
		{
			if (type == LogType.Exception || type == LogType.Error)
				errors.Add(condition + "\n" + stackTrace);
		};
		scene = new Scene(width, starsForClassicMode, starsForMovingMode);
		Engine.Run(1.5f);
		return this;
	}

	/// <summary>
	/// Levels and hints of a test's own, one line a level, where this version's game keeps its copies.
	/// </summary>
	public Play WithLevels(string levels = OneLevelEach, string hints = OneHintEach)
	{
		Application.persistentDataPath = data;
		Directory.CreateDirectory(LevelManager.GetPath(""));
		File.WriteAllText(LevelManager.GetPath("Levels.dat"), levels);
		File.WriteAllText(LevelManager.GetPath("Hints.dat"), hints);
		PlayerPrefs.SetInt("firstRun", 7);
		return this;
	}

	public void Tap(string name)
	{
		Assert.True(scene.Tap(name), "no " + name + " to tap");
		Engine.Run(0.5f);
	}

	public void Swipe(int x, int y, string way)
	{
		scene.Swipe(x, y, way);
		Engine.Run(0.5f);
	}

	public void Focus(bool hasFocus)
	{
		Engine.Focus(hasFocus);
		Engine.Run(0.5f);
	}

	public void Back()
	{
		Engine.KeyDown(KeyCode.Escape);
		Engine.Run(0.5f);
	}

	public void Wait(float seconds)
	{
		Engine.Run(seconds);
	}

	public string Show()
	{
		return Program.Show(scene);
	}

	/// <summary>
	/// From the main menu into a level of a mode ("star", "classic", "moving").
	/// </summary>
	public void Open(string mode, int level)
	{
		Tap(mode);
		Tap(mode + "-" + level);
		Wait(1f);
	}

	/// <summary>
	/// Opens a level as its menu button does, locked or not.
	/// </summary>
	public void Load(string mode, int level)
	{
		LevelSelectionButton button = Button(mode + "-" + level);
		button.id = level;
		GFM.LoadLevel(button);
		Wait(1f);
	}

	public LevelSelectionButton Button(string name)
	{
		return Engine.Find(name).GetComponent<LevelSelectionButton>();
	}

	public GameObject Cell(int x, int y)
	{
		return GM.gameTiles[x, y];
	}

	public bool Shown(RectTransform panel)
	{
		return panel.gameObject.activeInHierarchy && Mathf.Abs(panel.anchoredPosition.x) < 1f;
	}

	/// <summary>
	/// Swipes as the hint's hand shows, until the level's end is shown.
	/// </summary>
	public void FollowHint()
	{
		for (int i = 0; i < 400 && (!Shown(UIM.gameWon) || GM.panelBlockingButtons.activeSelf); i++)
		{
			if (GM.hand.activeInHierarchy)
			{
				MovesHistory move = GM.typeOfThisLevel == 2 ? new MovesHistory(GM.movingMove.id, GM.movingMove.move) : GM.move;
				Vector3 at = GM.FindGameObjectFromID(move.id).transform.localPosition;
				Swipe(Mathf.RoundToInt(at.x), Mathf.RoundToInt(at.y), new string[] { "up", "right", "down", "left" }[move.move]);
			}
			else
			{
				Wait(0.1f);
			}
		}
	}

	public void Dispose()
	{
		if (Directory.Exists(data))
			Directory.Delete(data, true);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}
}
