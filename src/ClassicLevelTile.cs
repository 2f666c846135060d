/// <summary>
/// One tile of a level as Levels.dat lists it: id (0 hole, 1 empty, 2 start, 3 end, 4 straight,
/// 5 corner), rotation in quarter turns clockwise, and whether the player may move it.
/// </summary>
public class ClassicLevelTile
{
	public int id;
	public int rotation;
	public bool movable;

	public ClassicLevelTile(int id, int rotation, bool movable)
	{
		this.id = id;
		this.rotation = rotation;
		this.movable = movable;
	}
}
