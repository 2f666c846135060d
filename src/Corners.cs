/// <summary>
/// The pool of corner tiles.
/// </summary>
public class Corners : TilesPool
{
}
