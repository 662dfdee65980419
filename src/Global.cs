using UnityEngine;

/// <summary>
/// Game-wide values. MainGame sets the version, store and device flags in Awake; the cameras are
/// found by their tags in the loaded scene and looked up again once a scene change destroys them.
/// </summary>
public static class Global
{
	public static FMSMachine.FMS RootFMS;

	public static bool IS_FREE_VERSION;
	public static bool ALWAYS_SHOW_INTRO;
	public static bool IS_TABLET;
	public static bool IS_IPHONE;
	public static bool LOW_PERFORMANCE;
	public static StoreType STORE = StoreType.NotSetted;

	public static string FULL_GOOGLE_PLAY_GAME_URL = string.Empty;
	public static string FULL_AMAZON_STORE_GAME_URL = string.Empty;

	public static AudioManager SoundTrackAudioManager;
	public static AudioManager SoundFxAudioManager;

	public static int ACTIVE_LEVEL_INDEX;
	public static int ACTIVE_SET_INDEX;

	// User layers: items (AbstractGoodItem sets 8 itself), tail colliders and projectiles.
	public const int ITEMS_LAYER = 8;
	public const int PROJECTILES_LAYER = 9;
	public const int TAILS_COLLIDERS_LAYER = 10;

	private static Camera _orthographicCamera;
	private static Camera _perspectiveCamera;
	private static Camera _tailZoomCamera;

	public static Camera OrthographicCamera {
		get { return FindCamera(ref _orthographicCamera, CameraType.ORTHOGRAPHIC); }
	}

	public static Camera PerspectiveCamera {
		get { return FindCamera(ref _perspectiveCamera, CameraType.PERSPECTIVE); }
	}

	public static Camera TailZoomCamera {
		get { return FindCamera(ref _tailZoomCamera, CameraType.TAIL_ZOOM); }
	}

	private static Camera FindCamera(ref Camera cached, string tag) {
		if (cached == null) {
			GameObject go = GameObject.FindGameObjectWithTag(tag);
			cached = go != null ? go.camera : null;
		}
		return cached;
	}
}
