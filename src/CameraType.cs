/// <summary>
/// Tags of the scene's cameras.
/// </summary>
public static class CameraType
{
	public const string ORTHOGRAPHIC = "OrthographicCamera";
	public const string PERSPECTIVE = "PerspectiveCamera";
	public const string TAIL_ZOOM = "TailZoomCamera";
}
