/// <summary>
/// Three panel modes: default, target selection and property selection.
/// </summary>
public enum HOTweenPanelMode
{
	Default,
	TargetSelection,
	PropertySelection
}
