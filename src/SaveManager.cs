using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Keeps the current Save and writes it to Save.dat beside the level files.
/// </summary>
public static class SaveManager
{
	private static Save currentSave;
	private static XmlSerializer serializer = new XmlSerializer(typeof(Save));

	private static string FilePath()
	{
		return LevelManager.GetPath("Save.dat");
	}

	/// <summary>
	/// A new install gets a save with every level locked but the first of each mode. Star mode is
	/// open at level 1; classic and moving stay locked (0) until enough stars are collected.
	/// </summary>
	public static IEnumerator CreateSaveFile()
	{
		if (!File.Exists(FilePath()))
		{
			Save save = new Save();
			save.numberOfHints = 3;
			save.nextStarLevel = 1;

			FitToLevels(save.classicLevelsSave, LevelManager.classicLevelsList.Count);
			FitToLevels(save.starLevelsSave, LevelManager.starLevelsList.Count);
			FitToLevels(save.movingLevelsSave, LevelManager.movingLevelsList.Count);
			save.classicLevelsSave[0].locked = 0;
			save.starLevelsSave[0].locked = 0;
			save.movingLevelsSave[0].locked = 0;

			SaveSaveFile(save);
		}

		yield return null;
	}

	/// <summary>
	/// On a first run (a new install or a raised version) each mode's list is made one entry a level:
	/// new levels are added locked, and the progress on the others stays.
	/// </summary>
	public static IEnumerator LoadSaveFile(bool firstRun)
	{
		using (FileStream stream = File.OpenRead(FilePath()))
		{
			currentSave = (Save)serializer.Deserialize(stream);
		}

		if (firstRun)
		{
			FitToLevels(currentSave.classicLevelsSave, LevelManager.classicLevelsList.Count);
			FitToLevels(currentSave.starLevelsSave, LevelManager.starLevelsList.Count);
			FitToLevels(currentSave.movingLevelsSave, LevelManager.movingLevelsList.Count);
		}

		yield return null;
	}

	private static void FitToLevels(List<OneSaveLevel> levels, int count)
	{
		while (levels.Count < count)
		{
			levels.Add(new OneSaveLevel());
		}
		if (levels.Count > count)
		{
			levels.RemoveRange(count, levels.Count - count);
		}
	}

	public static Save ReturnSaveFile()
	{
		return currentSave;
	}

	public static void SaveSaveFile(Save save)
	{
		currentSave = save;

		using (FileStream stream = File.Create(FilePath()))
		{
			serializer.Serialize(stream, save);
		}
	}
}
