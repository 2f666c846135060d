using System.Collections.Generic;

public class Hints
{
    public int levelType;
    public List<MovesHistory> moves = new List<MovesHistory>();

    //constructor for initializing into a "non valid" value
    public Hints()
    {
        levelType = -1;
        moves.Clear();
    }

    //constructor to start with some specific values
    //most useful constructor, just needs the string which adds to the hintList file
    //this constructor converts the string into List<MovesMade> moves
    public Hints(int levelType, string str)
    {
        this.levelType = levelType;

        for (int i = 0; i < str.Length; i += 2)
        {
            // The chars are passed as their char codes, so this form needs pairs of raw values and
            // an even-length string, or str[i+1] runs past the end.
            moves.Add(new MovesHistory(str[i], str[i+1]));
        }
    }

    //constructor which only needs the string and converts it into the "levelType" variable and the List<MovesMade> moves
    public Hints(string str)
    {
        // First char is the level type digit; a two-char string means a level with no hint moves.
        levelType = str[0] - '0';

        if (str.Length == 2)
            return;

        // After the type, each move takes three digits: two for the tile id, one for the
        // direction, so "1053" gives id 5 moving right.
        for (int i = 1; i < str.Length - 1; i += 3)
        {
            moves.Add(new MovesHistory((str[i]-'0')*10+(str[i+1] - '0'), str[i+2] - '0'));
        }
    }
}
