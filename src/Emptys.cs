/// <summary>
/// The pool of empty tiles.
/// </summary>
public class Emptys : TilesPool
{
}
