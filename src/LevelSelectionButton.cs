using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level in a mode's menu (mode 0 classic, 1 star, 2 moving; id counts from 1). It shows its number
/// and stars, or a lock, and opens its level when clicked.
/// </summary>
public class LevelSelectionButton : MonoBehaviour
{
	public GameFlowManager GFM;
	public int mode;
	public int id;
	public bool locked;
	public int stars;
	public int moves;

	public Text numberText;
	public GameObject lockImage;
	public GameObject[] starImages;

	public void SetParameters(int stars, int moves, bool locked)
	{
		this.stars = stars;
		this.moves = moves;
		this.locked = locked;
	}

	public void RefreshButton()
	{
		numberText.text = id.ToString();
		numberText.gameObject.SetActive(!locked);
		lockImage.SetActive(locked);
		for (int i = 0; i < starImages.Length; i++)
		{
			starImages[i].SetActive(!locked && i < stars);
		}
		GetComponent<Button>().interactable = !locked;
	}

	public void Clicked()
	{
		GFM.LoadLevel(this);
	}
}
