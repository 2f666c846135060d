public class MovingMovesHistory
{
    //in MovingMovesHistory, move values are:
    //0: up, 1: right, 2: down, 3: left
    
    public int id, move, numberOfMoves;

    //constructor for initializing into a "non valid" value
    public MovingMovesHistory()
    {
        id = -1;
        move = -1;
        numberOfMoves = -1;
    }

    //constructor to start with some specific values
    public MovingMovesHistory(int id, int move)
    {
        this.id = id;
        // Id 42 is reserved for a ball step, so the second value is a tile count instead of a
        // direction.
        if (this.id != 42)
        {
            this.move = move;
            numberOfMoves = -1;
        }
        else
        {
            // For a ball step the direction stays -1 and the count is what the hint plays.
            numberOfMoves = move;
            this.move = -1;
        }
    }
}
