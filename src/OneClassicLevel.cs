using System.Collections.Generic;

/// <summary>
/// One line of Levels.dat, digits only: mode, size, two digits of moves for three stars, the start
/// delay, then size*size tiles of three digits (id, rotation, movable), row by row from the top.
/// </summary>
public class OneClassicLevel
{
	public int size;
	public int movesForThreeStars;
	public int timeToStart;
	public List<ClassicLevelTile> tiles = new List<ClassicLevelTile>();

	public OneClassicLevel(string str)
	{
		size = str[1] - '0';
		movesForThreeStars = (str[2] - '0') * 10 + (str[3] - '0');
		timeToStart = str[4] - '0';

		for (int i = 5; tiles.Count < size * size; i += 3)
		{
			tiles.Add(new ClassicLevelTile(str[i] - '0', str[i + 1] - '0', str[i + 2] == '1'));
		}
	}
}
