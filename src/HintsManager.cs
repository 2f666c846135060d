/*
 * Copies the hints data file from LevelManager.GetFirstPath to LevelManager.GetPath, parses it
 * into three lists, and records collected hints. FirstStart deletes any existing copy before
 * copying, so LoadHints should run only after it has finished. AddHintIfTenthLevel updates the
 * save file, then refreshes the UI and GFM's hint count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class HintsManager : MonoBehaviour
{
	public GameFlowManager GFM;

	private string[] hintsStrings;
	public int currentHintCount;

	public List<Hints> classicHintList = new List<Hints>();
	public List<Hints> starHintList = new List<Hints>();
	public List<MovingHints> movingHintList = new List<MovingHints>();

	string fileName = "Hints.dat";
	
	public IEnumerator FirstStart ()
	{
		if (File.Exists (LevelManager.GetPath (fileName))) 
		{
			File.Delete (LevelManager.GetPath (fileName));
		}
	
		yield return CopyHintsFiles ();
		yield return null;
	}
	
	IEnumerator CopyHintsFiles ()
	{
		string assetsPath = LevelManager.GetFirstPath ("Hints.dat");
		WWW w = new WWW (assetsPath);
		// Waits until the WWW request finishes, so that w.bytes is complete before it is written.
		yield return w;
		File.WriteAllBytes (LevelManager.GetPath ("Hints.dat"), w.bytes);
		w.Dispose ();  
		w = null;
	}
	
	public void LoadHints ()
	{
		classicHintList.Clear ();
		starHintList.Clear ();
		movingHintList.Clear ();
		
		var str = File.ReadAllText (LevelManager.GetPath (fileName));
		
		hintsStrings = str.Split ("\n" [0]);
		// The last element after splitting is never parsed, such as the empty text after a
		// trailing newline.
		for (int k = 0; k < hintsStrings.Length - 1; k++)
		{
			
			// The first character picks the list, e.g. "1..." goes to starHintList. Lines starting
			// with any other character are skipped.
			if (hintsStrings [k] [0] == '0' || hintsStrings [k] [0] == 0)
				classicHintList.Add (new Hints (hintsStrings [k]));
			else if (hintsStrings [k] [0] == '1' || hintsStrings [k] [0] == 1)
				starHintList.Add (new Hints (hintsStrings [k]));
			else if (hintsStrings [k] [0] == '2' || hintsStrings [k] [0] == 2)
				movingHintList.Add (new MovingHints (hintsStrings [k]));
			
			
		}
		
	}
	
	
	public void AddHintIfTenthLevel ()
	{
		
		currentHintCount++;
		var tempSave = SaveManager.ReturnSaveFile ();
		
		// Any type other than 0, 1 or 2 throws, and currentHintCount has already been incremented.
		if (GFM.GM.typeOfThisLevel == 0)
			tempSave.classicHintsCollected++;
		else if (GFM.GM.typeOfThisLevel == 1)
			tempSave.starHintsCollected++;
		else if (GFM.GM.typeOfThisLevel == 2)
			tempSave.movingHintsCollected++;
		else
			throw new System.Exception ("ERROR when checking type of level in HINTS MANAGER - TYPE OF LEVEL: " + GFM.GM.typeOfThisLevel);
		
		SaveManager.SaveSaveFile (tempSave);
		
		
		
		GFM.UIM.SetAllLevelUiObjects ();
		GFM.UIM.HintCollect ();
		GFM.SaveHintsCount ();
	}
	
}
