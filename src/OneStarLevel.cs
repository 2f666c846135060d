using System.Collections.Generic;

/// <summary>
/// A star level's line: the classic header, then tiles of four digits, the last one 1 where the tile
/// carries a star.
/// </summary>
public class OneStarLevel
{
	public int size;
	public int movesForThreeStars;
	public int timeToStart;
	public List<StarLevelTile> tiles = new List<StarLevelTile>();

	public OneStarLevel(string str)
	{
		size = str[1] - '0';
		movesForThreeStars = (str[2] - '0') * 10 + (str[3] - '0');
		timeToStart = str[4] - '0';

		for (int i = 5; tiles.Count < size * size; i += 4)
		{
			tiles.Add(new StarLevelTile(str[i] - '0', str[i + 1] - '0', str[i + 2] == '1', str[i + 3] == '1'));
		}
	}
}
