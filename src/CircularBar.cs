/*
 * Drives a frame-based circular gauge. A length is turned into an animation frame by multiplying
 * it by the frames-per-length factor given to Init. A flipped bar is mirrored horizontally and
 * counts frames back from the last frame, so it fills from the opposite side. The sprite stays
 * hidden from Awake until Init is called.
 */
using UnityEngine;

public class CircularBar : MonoBehaviour
{
	public float startingPecent;
	public float startingLength;	
	
	private exSpriteAnimation _spriteAnimation;
	private exSprite _spr;
	private string _animationName;
	private int _frame;
	private float _alp;
	private int _lastFrame;
	private bool _ini;
	
	private float _degreesByLength;
	private float _framesByLength;
	
	private Color _c = Color.white;
	
	private bool _flipped;
	private int _colorId = -1;
	private int _rlp = 100;
	
	private void Awake()
	{
		_spriteAnimation = gameObject.GetComponent<exSpriteAnimation>();
		_spr = gameObject.GetComponent<exSprite>();
		
		_animationName = _spriteAnimation.defaultAnimation.name;
		// Index of the final frame, which TotalFrames exposes.
		_lastFrame = _spriteAnimation.defaultAnimation.frameInfos.Count - 1;
		
		_spr = _spriteAnimation.gameObject.GetComponent<exSprite>();
		_spr.renderer.enabled = false;
	}
	
	public int TotalFrames
	{
		get
		{ 
			return _lastFrame;
		}
	}
	
	public int Frame
	{
		set
		{
			SetFrame(value);
		}
		
		get
		{
			return _frame;
		}
	}
	
	public exSprite Sprite
	{
		get
		{
			return _spr;
		}
	}
	
	public void SetFrame(int frame)
	{
		if(_flipped)
		{
			// For example, with last frame 60, a flipped bar asked for frame 10 shows frame 50.
			// Frame then returns 50.
			_frame = _lastFrame - frame;
		}
		else
		{
			_frame = frame;
		}
		
		_spriteAnimation.SetFrame(_animationName, _frame);
	}

	public void Init(float framesByLength, float degreesByLength, bool flip, Color color, int colorId, float length)
	{
		name = "CircularBar-" + colorId;
		_colorId = colorId;
		
		_spr.renderer.enabled = true;
		
		_framesByLength = framesByLength;
		_degreesByLength = degreesByLength;
		
		_flipped = flip;
		
		if(flip)
		{
			if(_spr.scale.x > 0)
				_spr.HFlip();
		}
		else
		{
			if(_spr.scale.x < 0)
				_spr.HFlip();
		}
		
		UpdateBar(length);
		
		_spr.color = color;
		_spr.Commit();
	}
	
	public void UpdateBar(float length)
	{
		SetFrame(Mathf.RoundToInt(length * _framesByLength));
	}
	
	public bool IsIddle()
	{
		// Idle means the bar shows no length: frame 0 when unflipped, the last frame when flipped.
		return _flipped ? (_frame >= _lastFrame) : (_frame <= 0);
		
	}
	
	public void ResetBar()
	{
		SetFrame(_lastFrame);
	}
}
