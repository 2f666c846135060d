/// <summary>
/// A star level's tile: a classic tile that may carry a star.
/// </summary>
public class StarLevelTile : ClassicLevelTile
{
	public bool star;

	public StarLevelTile(int id, int rotation, bool movable, bool star) : base(id, rotation, movable)
	{
		this.star = star;
	}
}
