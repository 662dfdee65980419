using UnityEngine;

/// <summary>
/// Handles exSpriteAnimation events. With Reverse, each completion flips the playback direction.
/// </summary>
public class ExSpriteAnimationController : MonoBehaviour {
	public OnCompleteAnimationType CompleteType = OnCompleteAnimationType.Reverse;
	
	private exSpriteAnimation _spriteAnimation;
	private exSprite _sprite;
	
	/// <summary>
	/// Indicates What is the Complete Action of the Animation
	/// </summary>
	public enum OnCompleteAnimationType {
		Reverse,
		Stop
	}

	private void Awake () {
		_sprite = gameObject.GetComponent<exSprite>();
		_spriteAnimation = _sprite.spanim;
	}
	
	/// <summary>
	/// Indicates the Animation Start Event
	/// </summary>
	public void OnAnimationStart() {
		
		
	}
	
	/// <summary>
	/// Indicated the Animation Progress Event, with the Percent of the Animation
	/// </summary>
	/// <param name="percent">
	/// A <see cref="System.Single"/>
	/// </param>
	public void OnAnimationProgress(float percent) {

	}
	
	/// <summary>
	/// Indicated the Animation Stop Event
	/// </summary>
	public void OnAnimationComplete() {
		if (CompleteType == OnCompleteAnimationType.Reverse) {
			// Negating the speed toggles direction on every completion, so the clip plays forward
			// and backward in turn.
			_spriteAnimation.GetCurrentAnimation().speed *= -1;
		}
	}
}
