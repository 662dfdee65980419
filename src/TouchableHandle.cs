/// <summary>
/// Delegate signature that receives the Touchable sender and returns nothing.
/// </summary>
public delegate void TouchableHandle(Touchable sender);
