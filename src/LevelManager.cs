/*
 * Reads the level definitions from a text file in local storage into three static lists, one per
 * mode; GameFlowManager uses their counts as each mode's level total. On a first run FirstStart
 * must finish before LoadLevels, because it replaces any old local copy with the file packaged in
 * the app archive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	public static List<OneClassicLevel> classicLevelsList = new List<OneClassicLevel>();
	public static List<OneStarLevel> starLevelsList = new List<OneStarLevel>();
	public static List<OneMovingLevel> movingLevelsList = new List<OneMovingLevel>();
    private string[] levelsStrings;
    private string fileName = "Levels.dat";

	public IEnumerator FirstStart()
	{
		if (!Directory.Exists (GetPath (string.Empty)))
		{
			Directory.CreateDirectory (GetPath (string.Empty));
		}
		if (File.Exists (GetPath (fileName)))
		{
			File.Delete (GetPath (fileName));
		}

		yield return CopyLevelFiles ();

		yield return null;
	}

	public void LoadLevels()
	{
		if (!File.Exists (GetPath (fileName)))
		{
			throw new System.Exception("FILE CONTAINING LEVELS IS MISSING!");
		}

		string tempString = File.ReadAllText(GetPath(fileName));
		levelsStrings = tempString.Split("\n"[0]);

		// Each line's first character picks the mode: '0' classic, '1' star, '2' moving. Other
		// lines are skipped, as is the last split piece. The lists are only appended to, so each
		// call adds every level again.
		for (int i = 0; i < levelsStrings.Length - 1; i++)
		{
			if (levelsStrings[i][0] == '0' || levelsStrings[i][0] == 0)
			{
				classicLevelsList.Add (new OneClassicLevel (levelsStrings [i]));
				continue;
			}
			
			if (levelsStrings [i][0] == '1' || levelsStrings[i][0] == 1)
			{
				starLevelsList.Add (new OneStarLevel (levelsStrings [i]));
				continue;
			}

			if (levelsStrings [i] [0] == '2' || levelsStrings[i][0] == 2)
			{
				movingLevelsList.Add (new OneMovingLevel (levelsStrings [i]));
				continue;
			}
		}
	}

	private IEnumerator CopyLevelFiles()
	{
		// Reads the packaged file through a jar URL into the app archive and writes its bytes to
		// localFiles.
		string assetsPath = GetFirstPath("Levels.dat");
		WWW w = new WWW(assetsPath);
		yield return w;
		
		File.WriteAllBytes (GetPath ("Levels.dat"), w.bytes);
		
		w.Dispose();
		w = null;

		yield return null;
	}

	public static string GetFirstPath (string file)
	{
		// for androids it's strange paths (also with "/" at the end)
		
		return "jar:file://" + Application.dataPath + "!/assets/" + @file;
	}
	
	public static string GetPath (string file)
	{
		return Application.persistentDataPath + "/localFiles/" + file;
	}
}
