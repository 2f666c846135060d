/// <summary>
/// Pages the star mode's level menu.
/// </summary>
public class StarScrollRectScript : ScrollRectScript
{
	protected override int NextLevel()
	{
		return GFM.SLM.nextStarLevel;
	}
}
