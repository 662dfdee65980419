using UnityEngine;

/// <summary>
/// Running mean of the last maxLength values.
/// </summary>
public class AverageFloat {
	private float _avg;
	private float _sum;
	
	private float _pfa;
	
	private float[] _ns;
	
	private int _ind;
	private int _l;
	private int _ml;
	
	public AverageFloat(int maxLength) {
		_ml = maxLength;
		_ns = new float[_ml];
	}
	
	public float FinalAverage {
		get {
			return _avg;
		}
	}
	
	public float PersistentFinalAverage {
		get {
			return _pfa;
		}
	}
	
	/// <summary>
	/// With maxLength 3 and inputs 2,4,6,8 the fourth overwrites slot 0, giving (8+4+6)/3 = 6.
	/// </summary>
	public float SetAverage(float n) {
		
		_l++;
		if (_l >= _ml)
			_l = _ml;
		
		if (_ind == _l)
			_ind = 0;
			
		
		
		
		_ns[_ind] = n;
		
		_ind++;
		
		_sum = 0;
		for (int i = 0; i < _l; i++)
			_sum += _ns[i];
			
		_pfa = _avg = _sum / _l;
		
		return _avg;
		
	}
	
	/// <summary>
	/// PersistentFinalAverage keeps its last value because Reset does not clear it.
	/// </summary>
	public void Reset() {
		for (int i = 0; i < _l; i++)
			_ns[i] = 0;
		
		_ind = 0;
		_l = 0;
		_avg = 0;
	}
}
