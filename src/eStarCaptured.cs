/// <summary>
/// The three star slots of a level, in the order they are earned.
/// </summary>
public enum eStarCaptured
{
	FIRST = 0,
	SECOND = 1,
	PERFECT = 2
}
