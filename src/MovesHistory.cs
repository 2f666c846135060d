public class MovesHistory
{
    //in MovesHistory, move values are:
    //0: up, 1: right, 2: down, 3: left

    public int id, move;

    //constructor for initializing into a "non valid" value
    public MovesHistory()
    {
        // Minus one marks a history entry that names no tile and no direction.
        id = -1;
        move = -1;
    }

    //constructor to start with some specific values
    public MovesHistory(int id, int move)
    {
        this.id = id;
        this.move = move;
    }
}
