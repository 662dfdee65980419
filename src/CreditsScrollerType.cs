public enum CreditsScrollerType
{
    Vertical,
	Horizontal,
}
