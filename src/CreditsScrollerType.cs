/// <summary>
/// Credits scroll directions, VERTICAL first (0) and Horizontal second (1).
/// </summary>
public enum CreditsScrollerType
{
    VERTICAL,
	Horizontal,
}
