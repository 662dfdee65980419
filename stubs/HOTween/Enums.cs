// Stand-in for HOTween (Holoville.HOTween): a small working tween engine with the members the game calls.
// This file: the ease, loop and update kinds.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine, EaseOutSine, EaseInOutSine,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart,
		EaseInQuint, EaseOutQuint, EaseInOutQuint,
		EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc,
		EaseInElastic, EaseOutElastic, EaseInOutElastic,
		EaseInBack, EaseOutBack, EaseInOutBack,
		EaseInBounce, EaseOutBounce, EaseInOutBounce
	}

	/// <summary>Restart jumps back to the start, Yoyo plays every other loop backwards, Incremental
	/// starts each loop where the last one ended.</summary>
	public enum LoopType { Restart, Yoyo, Incremental }

	/// <summary>Update, LateUpdate and FixedUpdate tweens run on scaled time (Time.deltaTime);
	/// TimeScaleIndependentUpdate ones on real time (Time.unscaledDeltaTime), so they move while
	/// Time.timeScale is 0.</summary>
	public enum UpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }
}
