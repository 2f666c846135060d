/// <summary>
/// A moving level's line reads as a classic one; LoadedLevelManager gives it its start delay.
/// </summary>
public class OneMovingLevel : OneClassicLevel
{
	public OneMovingLevel(string str) : base(str)
	{
	}
}
