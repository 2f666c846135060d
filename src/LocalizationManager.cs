using UnityEngine;

/// <summary>
/// The game's texts in the chosen language: 1 English (the default), 0 German.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	public GameFlowManager GFM;

	public string On, Off, Hint, Level, TryAgain, OrUseHint, SolvedInMoves, _moves, Target, Best, LevelComplete, CollectedStars;

	private string[][] strings = new string[][]
	{
		new string[] { "Ein", "Aus", "Tipp", "Level", "Versuch es nochmal", "oder nimm einen Tipp", "Gelöst in", "Zügen", "Ziel", "Bestwert", "Level geschafft!", "Gesammelte Sterne" },
		new string[] { "On", "Off", "Hint", "Level", "Try again", "or use a hint", "Solved in", "moves", "Target", "Best", "Level complete!", "Collected stars" },
	};

	public void Init()
	{
		SetStrings(1);
	}

	/// <summary>
	/// The first start takes the device's language, English where it has no texts, and keeps it.
	/// </summary>
	public void FirstStart()
	{
		int chosen = Application.systemLanguage == SystemLanguage.German ? 0 : 1;
		ChangeLanguagetTo(chosen);
		GFM.SaveOnlyLanguage(chosen);
	}

	/// <summary>
	/// Sets the texts and refreshes the settings' On and Off; the others are set where they show.
	/// </summary>
	public void ChangeLanguagetTo(int newLanguage)
	{
		SetStrings(newLanguage);
		GFM.UIM.ReloadSoundStates();
	}

	private void SetStrings(int newLanguage)
	{
		string[] s = strings[newLanguage];
		On = s[0];
		Off = s[1];
		Hint = s[2];
		Level = s[3];
		TryAgain = s[4];
		OrUseHint = s[5];
		SolvedInMoves = s[6];
		_moves = s[7];
		Target = s[8];
		Best = s[9];
		LevelComplete = s[10];
		CollectedStars = s[11];
	}
}
