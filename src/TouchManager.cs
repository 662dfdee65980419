/// <summary>
/// Gate for every Touchable: while paused (state changes, screen transitions, the help popup) no
/// touch reaches them.
/// </summary>
public static class TouchManager
{
	private static bool _paused;

	public static bool IsPaused {
		get { return _paused; }
	}

	public static void Init() {
		_paused = false;
	}

	public static void Pause() {
		_paused = true;
	}

	public static void Resume() {
		_paused = false;
	}
}
