using UnityEngine;

public class CircularBar : MonoBehaviour
{
	/// <summary>
	/// Set by BestPathMovements before Init.
	/// </summary>
	public float startingPecent;
	public float startingLength;	
	
	private exSpriteAnimation _sa;
	private exSprite _spr;
	private string _an;
	private int _frm;
	private float _alp;
	private int _tf;
	private bool _ini;
	
	private float _dbl;
	private float _fbl;
	
	private Color _c = Color.white;
	
	private bool _flp;
	private int _cid = -1;
	private int _rlp = 100;
	
	private void Awake()
	{
		_sa = gameObject.GetComponent<exSpriteAnimation>();
		_spr = gameObject.GetComponent<exSprite>();
		
		_an = _sa.defaultAnimation.name;
		// Last frame index, which is the frame count minus one.
		_tf = _sa.defaultAnimation.frameInfos.Count - 1;
		
		_spr = _sa.gameObject.GetComponent<exSprite>();
		// Hidden until Init so a fresh instance never shows a default frame.
		_spr.renderer.enabled = false;
	}
	
	public int TotalFrames
	{
		get
		{ 
			return _tf;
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
			return _frm;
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
		if(_flp)
		{
			// Flipped bars count their frames from the end.
			_frm = _tf - frame;
		}
		else
		{
			_frm = frame;
		}
		
		_sa.SetFrame(_an, _frm);
	}

	public void Init(float framesByLength, float degreesByLength, bool flip, Color color, int colorId, float length)
	{
		name = "CircularBar-" + colorId;
		_cid = colorId;
		
		_spr.renderer.enabled = true;
		
		_fbl = framesByLength;
		_dbl = degreesByLength;
		
		_flp = flip;
		
		// Mirrors the sprite only when its current scale sign disagrees, so calling Init again
		// does not double-flip it.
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
		SetFrame(Mathf.RoundToInt(length * _fbl));
	}
	
	public bool IsIddle()
	{
		// Empty means the last frame when flipped and frame 0 otherwise.
		return _flp ? (_frm >= _tf) : (_frm <= 0);
		
	}
	
	public void ResetBar()
	{
		SetFrame(_tf);
	}
}
