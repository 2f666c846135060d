using UnityEngine;

/// <summary>
/// Pages a mode's level menu, panels of twenty side by side, to the panel that holds the mode's next
/// level. This one reads the classic mode.
/// </summary>
public class ScrollRectScript : MonoBehaviour
{
	public GameFlowManager GFM;
	public RectTransform content;
	public float panelWidth = 1440f;
	public int currentPanel;

	public void InitEverything()
	{
		currentPanel = (Mathf.Max(NextLevel(), 1) - 1) / 20;
		content.anchoredPosition = new Vector2(-panelWidth * currentPanel, content.anchoredPosition.y);
	}

	protected virtual int NextLevel()
	{
		return GFM.CLM.nextClassicLevel;
	}
}
