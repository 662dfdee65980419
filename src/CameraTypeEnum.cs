/// <summary>
/// Camera projection kinds, with Orthographic as 0 and Perspective as 1.
/// </summary>
public enum CameraTypeEnum
{
    Orthographic = 0,
    Perspective = 1
}
