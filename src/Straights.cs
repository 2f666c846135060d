/// <summary>
/// The pool of straight tiles.
/// </summary>
public class Straights : TilesPool
{
}
