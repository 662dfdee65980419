using UnityEngine;

/// <summary>
/// The speed of a returning tail between the fruits it catches: the tail swept from one fruit to
/// the next over the ticks it spent returning over nothing before the first one.
/// </summary>
public class TailSpeedData {

	public int MixColorId = -1;
	public int LastMixColorId = -1;
	public AverageFloat AverageTailSpeed = new AverageFloat(10);

	private int _counter;
	private float _speed;
	private bool _hasThrust;

	/// <summary>
	/// One tick of the returning tail over nothing.
	/// </summary>
	public void UpdateCounter() {
		_counter++;
	}

	/// <summary>
	/// The tail reached a fruit at from after the one it caught at to.
	/// </summary>
	public void UpdateTailSpeed(Vector3 from, Vector3 to) {
		_speed = Vector2.Distance((Vector2)from, (Vector2)to) / (_counter + 1);
		AverageTailSpeed.SetAverage(_speed);
		_hasThrust = true;
	}

	/// <summary>
	/// The thrust of the last measured speed, once: a speed of 100 units a tick is a thrust of 1.
	/// Zero until a second fruit is caught.
	/// </summary>
	public float GetThrust() {
		if (!_hasThrust) {
			return 0f;
		}
		_hasThrust = false;
		return _speed * 0.01f;
	}

	/// <summary>
	/// The tail is back: the next return measures afresh. The average persists for the score
	/// screen.
	/// </summary>
	public void SetAsIddle() {
		_counter = 0;
		_speed = 0f;
		_hasThrust = false;
	}

	public void Reset() {
		SetAsIddle();
		AverageTailSpeed.Reset();
		MixColorId = LastMixColorId = -1;
	}
}
