/// <summary>
/// GUI layout modes, numbered from NONE at 0 up to PARENT at 3.
/// </summary>
public enum BaseGUILayout
{
    PARENT = 3,
    VERTICAL = 2,
    HORIZONTAL = 1,
    NONE = 0
}
