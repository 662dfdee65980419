/*
 * Keeps a moving average of the last maxLength values in a ring buffer, summing the stored slots
 * on each call. Reset clears the window but leaves PersistentFinalAverage at its last value.
 */
using UnityEngine;

public class AverageFloat {
	private float _avg;
	private float _sum;
	
	private float _persistentAverage;
	
	private float[] _values;
	
	private int _nextIndex;
	private int _count;
	private int _maxLength;
	
	public AverageFloat(int maxLength) {
		_maxLength = maxLength;
		_values = new float[_maxLength];
	}
	
	public float FinalAverage {
		get {
			return _avg;
		}
	}
	
	public float PersistentFinalAverage {
		get {
			return _persistentAverage;
		}
	}
	
	public float SetAverage(float value) {
		
		_count++;
		if (_count >= _maxLength)
			_count = _maxLength;
		
		// While filling, _count runs ahead of the index, so the index wraps only once the window
		// is full; with maxLength 3 the fourth value lands in slot 0.
		if (_nextIndex == _count)
			_nextIndex = 0;
			
		
		
		
		_values[_nextIndex] = value;
		
		_nextIndex++;
		
		_sum = 0;
		for (int i = 0; i < _count; i++)
			_sum += _values[i];
			
		_persistentAverage = _avg = _sum / _count;
		
		return _avg;
		
	}
	
	public void Reset() {
		for (int i = 0; i < _count; i++)
			_values[i] = 0;
		
		_nextIndex = 0;
		_count = 0;
		_avg = 0;
	}
}
