/// <summary>
/// The free edition's "get the full version" button.
/// </summary>
public class BtnGetFull : Touchable
{
}
