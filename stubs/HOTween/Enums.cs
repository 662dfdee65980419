// Stand-in for HOTween (Holoville.HOTween): a small working tween engine with the members the game calls.
// This file: the ease, loop and update kinds.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseInSine,
		EaseOutQuad,
		EaseInQuart,
		EaseInQuint, EaseOutQuint, EaseInOutQuint,
		EaseOutElastic,
		EaseInBack, EaseOutBack, EaseInOutBack
	}

	/// <summary>Restart jumps back to the start, Yoyo plays every other loop backwards.</summary>
	public enum LoopType { Restart, Yoyo }

	/// <summary>Update and FixedUpdate tweens run on scaled time (Time.deltaTime);
	/// TimeScaleIndependentUpdate ones on real time (Time.unscaledDeltaTime), so they move while
	/// Time.timeScale is 0.</summary>
	public enum UpdateType { Update, FixedUpdate, TimeScaleIndependentUpdate }
}
