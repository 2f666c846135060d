/// <summary>
/// Pages the moving mode's level menu.
/// </summary>
public class MovingScrollRectScript : ScrollRectScript
{
	protected override int NextLevel()
	{
		return GFM.MLM.nextMovingLevel;
	}
}
