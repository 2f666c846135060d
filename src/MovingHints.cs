using System.Collections.Generic;

public class MovingHints
{
    //same as Hints, but for MovingMode
    public int levelType;
    public List<MovingMovesHistory> movingMoves = new List<MovingMovesHistory>();

    //constructor for initializing into a "non valid" value
    public MovingHints()
    {
        levelType = -1;
        movingMoves.Clear();
    }

    //constructor to start with some specific values
    //most useful constructor, just needs the string which adds to the hintList file
    //this constructor converts the string into List<MovesMade> moves
    public MovingHints(int levelType, string str)
    {
        this.levelType = levelType;

        for (int i = 0; i < str.Length; i += 2)
        {
            // Chars become raw codes here, so a 42 code turns the pair into a ball step with the
            // second code as its count.
            movingMoves.Add(new MovingMovesHistory(str[i], str[i+1]));
        }
    }

    
    public MovingHints(string str)
    {
        // Same layout as Hints: type digit, then groups of two id digits and one value digit,
        // where id 42 reads the digit as a ball tile count.
        levelType = str[0] - '0';

        if (str.Length == 2)
            return;

        for (int i = 1; i < str.Length - 1; i += 3)
        {
            movingMoves.Add(new MovingMovesHistory((str[i]-'0')*10+(str[i+1] - '0'), str[i+2] - '0'));
        }
    }
}
