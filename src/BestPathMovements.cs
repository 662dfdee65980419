/*
 * Tracks whether the player is still on the level's best path, meaning within its minimum move
 * count and total tail length. It shows this on a total circular bar, one coloured bar per monkey
 * colour, and a remaining-moves counter. Setup must run once the level data is loaded, because it
 * derives frames and degrees per unit of length from LevelsManager. UpdateIndicators,
 * ReturnIndicators and UpdateMovements then follow play. Once Validate or a direct LostBestPath
 * call ends tracking, these methods do nothing until Reset. ComputeBestPathPoints turns the unused
 * length on the total bar into score.
 */
using Holoville.HOTween.Core;
using Holoville.HOTween;
using UnityEngine;

public class BestPathMovements : MonoBehaviour
{
	public const string LOSE_BEST_PATH__LENGTH = "length";
	public const string LOSE_BEST_PATH__MOVES = "moves";
	public const string LOSE_BEST_PATH__BAD_COLLECTION = "badCollection";

	public GameObject CircularBarPrefab;
	public Transform BarsContainer;
	public exSpriteFont movesField;
	public Color standardColor = Tools.Int2FloatColor(180, 130, 60, 255);

	private static BestPathMovements _instance;
	private string _an = string.Empty;
	private int _remainingTotalLengthPercent = 100;
	private int _remainingMoves;
	private int _totalBarFrame;
	private Vector3 _angle = Vector3.zero;
	private int _cId = -1;
	private int _lastUpdatedColor = -1;
	private bool _lostBestPath;
	private float _finalTotalLengthPercent;
	private int _totalFrames;
	private float _levelTotalLength;
	private float _finalTotalLength;
	private float _actualTotalLength;
	private float _returnAngle;
	private float _framesByLength;
	private float _degreesByLength;
	private float _levelMinimumMovements;
	private float _angleGap;
	private int _index;
	private bool _showLengthWarning = true;
	private bool _showMovesWarning = true;
	private bool _pointsComputed;
	private int _totalBestPathPoints;
	private int _computedBestPathPoints;
	/// <summary>
	/// Points taken off the 50 points paid per unused frame on screens taller than the standard
	/// ratio.
	/// </summary>
	private int _screenRatioPointsCompensation;

	private CircularBar _totalBar;
	/// <summary>
	/// Indexed directly by colour id, so a colorId must be 0 to 7.
	/// </summary>
	private CircularBar[] _bars = new CircularBar[8];
	
	private void Awake()
	{
		_instance = this;
		
		float ratio = (float) Screen.height / Screen.width;
		
		// For example, a ratio 0.5 above standard gives round(50 × 0.5 × 0.35) = round(8.75) = 9,
		// so each unused frame pays 41 instead of 50.
		if(ratio > Monkey.STANDARDSCREENRATIO)
			_screenRatioPointsCompensation = Mathf.RoundToInt((50 * (ratio - Monkey.STANDARDSCREENRATIO)) * 0.35f);

		_totalBar = (Instantiate(CircularBarPrefab) as GameObject).GetComponent<CircularBar>();
		_totalBar.transform.parent = BarsContainer;
		_totalBar.transform.localPosition = Vector3.zero;
		
		// TotalFrames is the index of the bar's last frame, not a count of frames.
		_totalFrames = _totalBar.TotalFrames;
		
		movesField.text = "0";
		movesField.Commit();
	}
	
	#region Properties
	
	public static BestPathMovements Instance
	{
		get
		{ 
			return _instance;
		}
	}
	
	public bool PointsComputed
	{
		get
		{ 
			return _pointsComputed;
		}
	}
	
	#endregion
	
	#region Interface
	
	public void Setup()
	{
		_levelMinimumMovements = LevelsManager.Instance.LevelMinimumMovements;
		_levelTotalLength = LevelsManager.Instance.LevelTotalTailsLength;
		// For example, 60 frames over a total length of 120 gives 0.5 frames per unit of length.
		_framesByLength = _totalFrames / _levelTotalLength;
		_degreesByLength = 360 / _levelTotalLength;
		
		_totalBar.Init(_framesByLength, _degreesByLength, false, standardColor, -1, 0);
		
		// -1 colour ids update only the total bar.
		UpdateIndicators(-1, -1);
		UpdateMovements();
	}
	
	public void UpdateIndicators(int colorId, int monkeyColorId)
	{
		// Validate runs first, so the update that crosses a limit is dropped.
		Validate();
		
		if(_lostBestPath)
			return;
		
		_finalTotalLength = MonkeysManager.Instance.GetTotalTailsLength();
		_finalTotalLengthPercent = _finalTotalLength / _levelTotalLength;

		// For example, used length 90 of 100 gives 0.9 and 10 remaining. The warning needs fewer
		// than 10 remaining, so it first fires at 91.
		_remainingTotalLengthPercent = 100 - Mathf.RoundToInt(_finalTotalLengthPercent * 100);
		
		if(_remainingTotalLengthPercent < 10 && _showLengthWarning)
		{
			Warn("CAREFUL");
			
			// Blinks the total bar by yoyoing its alpha to 0, ten loops of 0.2 s each.
			HOTween.To(_totalBar.Sprite, 0.2f, new TweenParms().Prop("color", Tools.Int2FloatColor(180, 130, 60, 0)).Loops(10, LoopType.Yoyo)); 
			
			_showLengthWarning = false;
		}

		// The angle where the used part of the total bar ends. With 25% used it is 270, and new
		// coloured bars are rotated to it.
		_angle.z = Mathf.Round(360 - (360 * _finalTotalLengthPercent));
			
		_totalBar.UpdateBar(_finalTotalLength);
		
		if(colorId != -1)
		{
			if(!HasIndicator(colorId))
			{
				AddIndicator(colorId);
			}
			
			UpdateIndicator(colorId, monkeyColorId);
		}
	}
	
	public void Warn(string message)
	{
		// The warning count is stored in player preferences, so after six warnings in total this
		// returns without doing anything.
		if(BasePlayerPreference<JaltaNiaPreference>.Get().BestPathIndicatorWarnings >= 6)
			return;
		
		BasePlayerPreference<JaltaNiaPreference>.Get().BestPathIndicatorWarnings++;
		
		// Kills the previous pulse and resets scale, so a repeated warning starts again from 1.
		HOTween.Kill(transform); 
		transform.localScale = new Vector3(1, 1, 1);

		// From jumps the scale to 1.2 and lets it settle back to 1.
		HOTween.From(transform, 0.7f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseOutElastic)); 
		
		Vector3 popupPosition = transform.position;
		popupPosition.y -= 160;
		
		WarningSmall small = NotificationsManager.Instance.Notify(ComboType.WarningSmall, popupPosition, 1, 0.2f, 0.7f, -30) as WarningSmall;
		
		small.SetValue(message);

		Global.SoundFxAudioManager.PlayOneShotAudio("Ready", transform.position, 1, false, 1);
	}
	
	public void ReturnIndicators(int colorId, int monkeyColorId)
	{
		if(_lostBestPath)
			return;
		
		if(colorId != -1 && HasIndicator(colorId))
		{
			ReturnIndicator(colorId, monkeyColorId);
		}
	}
	
	public void UpdateMovements()
	{
		if(_lostBestPath)
			return;
		
		float result = MovementCounter.Instance.Count / _levelMinimumMovements;
		
		_remainingMoves = LevelsManager.Instance.LevelMinimumMovements - MovementCounter.Instance.Count;
		
		movesField.text = _remainingMoves.ToString();
		movesField.Commit();

		// Warns exactly when the count reaches the minimum. One more move exceeds it, and Validate
		// then ends best-path tracking.
		if(MovementCounter.Instance.Count == LevelsManager.Instance.LevelMinimumMovements && _showMovesWarning)
		{
			Warn("FINAL MOVE!");
			
			_showMovesWarning = false;
		}
		
		Validate();
	}
	
	public void ComputeBestPathPoints()
	{
		if(_lostBestPath)
			return;
		
		Global.SoundFxAudioManager.PlayOneShotAudio("BestPathPoints", transform.position, 1, false, 1);
		
		// For example, 20 unfilled frames at 50 points with no compensation gives 1000.
		_totalBestPathPoints = (50 - _screenRatioPointsCompensation) * (_totalFrames - _totalBar.Frame);
		_computedBestPathPoints = 0;
		
		// Tweening Frame to full while AddPoint pays each update for the frames filled since the
		// last one, so the number of updates does not change the total.
		HOTween.To(_totalBar, 1, new TweenParms()
							.Prop("Frame", _totalFrames)
						    .OnUpdate(() => { AddPoint(); })
						    .OnComplete(() => { OnComputingComplete(); })
							.UpdateType(UpdateType.TimeScaleIndependentUpdate)); 
	}
	
	private void AddPoint()
	{
		// Points owed for the frames filled so far, minus what has already been paid. With 60
		// frames and the bar moving from 40 to 45, the total is 1000 and this update pays 1000 −
		// 50 × 15 − 0 = 250.
		int points = _totalBestPathPoints - (50 - _screenRatioPointsCompensation) * (_totalFrames - _totalBar.Frame) - _computedBestPathPoints;
		_computedBestPathPoints += points;
		
		ScoreManager.Instance.AddPoints(points);
	}
	
	private void OnComputingComplete()
	{
		// Only tops up whatever the updates left unpaid.
		if(_computedBestPathPoints < _totalBestPathPoints)
		{
			int extraPoints = _totalBestPathPoints - _computedBestPathPoints;
			
			ScoreManager.Instance.AddPoints(extraPoints);
		}
		
		_pointsComputed = true;
	}
	
	#endregion
	#region Indicators Management
	
	/// <summary>
	/// Returns -1 when the bar is not in the pool.
	/// </summary>
	private int GetIndicatorIndex(CircularBar bar)
	{
		int index = -1;
		
		for(int i = 0; i < 8; i++)
		{
			if(_bars[i] == bar)
			{
				return i;
			}
		}
		
		return index;
	}
	
	/// <summary>
	/// Destroys every coloured bar, stops the total bar's blinking, restores its colour and sets it
	/// to its last frame.
	/// </summary>
	private void ResetIndicatorsPool()
	{
		for(int i = 0; i < 8; i++)
		{
			if(_bars[i] != null)
			{
				Destroy(_bars[i].gameObject);
				
				_bars[i] = null;
			}
		}
		
		_index = 0;

		HOTween.Kill(_totalBar.Sprite);
		
		_totalBar.Sprite.color = standardColor;
		
		_totalBar.ResetBar();
	}
	
	private CircularBar AddIndicator(int colorId)
	{
		CircularBar bar = (Instantiate(CircularBarPrefab) as GameObject).GetComponent<CircularBar>();
		
		bar.transform.parent = BarsContainer;
		bar.transform.localPosition = Vector3.zero;
									
		// Records how much total length had been used when this colour's bar was created.
		bar.startingPecent = _finalTotalLengthPercent;
		bar.startingLength = _finalTotalLength;
		
		// The first coloured bar keeps zero rotation. Later bars start where the total bar's used
		// part currently ends.
		bar.transform.eulerAngles = _index == 0 ? Vector3.zero : _angle;
		
		_lastUpdatedColor = colorId;

		// flip true makes coloured bars count frames from the last frame backward (see
		// CircularBar.SetFrame), so they fill in the opposite direction to the total bar.
		bar.Init(_framesByLength, _degreesByLength, true, Colors.Instance.GetAllMonkeyColors()[colorId], colorId, 0);
		
		_bars[colorId] = bar;
		
		_index++;
		
		return bar;
	}
	
	private void RemoveIndicator(int colorId)
	{
		_bars[colorId] = null;
		_index--;
	}
	
	private bool HasIndicator(int colorId)
	{
		// Checks -1 first so the array is never indexed with it.
		return colorId != -1 && _bars[colorId] != null;
	}

	private void UpdateIndicator(int colorId, int monkeyColorId)
	{
		_bars[colorId].UpdateBar(MonkeysManager.Instance.GetActualTailsLength(monkeyColorId));

		// The bar is only rotated to the current end angle when the colour differs from the
		// previously updated one. Consecutive updates of the same colour leave its rotation alone.
		if(_lastUpdatedColor != colorId)
		{
			_bars[colorId].transform.eulerAngles = _angle;
		}
		
		_lastUpdatedColor = colorId;
	}
	
	private void ReturnIndicator(int colorId, int monkeyColorId)
	{
		_bars[colorId].UpdateBar(MonkeysManager.Instance.GetActualTailsLength(monkeyColorId));
		
		// Once the bar has shrunk back to its idle end, it is destroyed and its slot freed.
		if(_bars[colorId].IsIddle())
		{
			Destroy(_bars[colorId].gameObject);

			_bars[colorId] = null;
		}
	}
	
	#endregion
	#region Special Actions
	
	private void Validate()
	{
		// Moves are checked first, so when both limits are exceeded the reason reported is moves.
		if(MovementCounter.Instance.Count > LevelsManager.Instance.LevelMinimumMovements)
		{
			LostBestPath(LOSE_BEST_PATH__MOVES);
		}
		else if(MonkeysManager.Instance.GetTotalTailsLength() > LevelsManager.Instance.LevelTotalTailsLength)
		{
			LostBestPath(LOSE_BEST_PATH__LENGTH);
		}
	}
	
	public void LostBestPath(string why)
	{
		if(_lostBestPath)
			return;
		
		Vector3 positionWarning = transform.position;
		
		positionWarning.y -= 120;
		
		// Notify's result is cast with as and may be null, which is why each SetValue below is
		// guarded.
		WarningSmall warningPopup = NotificationsManager.Instance.Notify(ComboType.WarningSmall, positionWarning, 1, 0.2f, 0.3f, -30) as WarningSmall;
		
		if(why == LOSE_BEST_PATH__MOVES)
		{
			if(warningPopup)
				warningPopup.SetValue("NO MOVES LEFT!");
		}
		else if(why == LOSE_BEST_PATH__LENGTH)
		{
			if(warningPopup)
				warningPopup.SetValue("NO TAIL LENGTH LEFT!");
		}
		else
		{
			if(warningPopup)
				warningPopup.SetValue("WRONG FRUIT COLLECTED!");
		}
		
		_lostBestPath = true;
		// Marks points as computed even though none are paid once the best path is lost.
		_pointsComputed = true;
		ResetIndicatorsPool();
		ShowLostBestPathAndHideIndicators();
	}
	
	private void ShowLostBestPathAndHideIndicators()
	{
		// Flips the panel 180 degrees around x to show that the best path is lost.
		HOTween.To(transform, 0.8f, new TweenParms().Prop("localRotation", new Vector3(180, 0, 0)).Ease(EaseType.EaseInOutBack)); 
	}
	
	#endregion
	#region Clear Methods
	
	/// <summary>
	/// Restores the flags so warnings and tracking work again for a new attempt, then clears the
	/// indicators.
	/// </summary>
	public void Reset()
	{
		_totalBestPathPoints = 0;
		_computedBestPathPoints = 0;
		
		_pointsComputed = false;
		_showLengthWarning = true;
		_showMovesWarning = true;
		_lostBestPath = false;

		HOTween.Kill(transform); 
		transform.localRotation = Quaternion.identity;
		
		_remainingTotalLengthPercent = 100;
		_remainingMoves = 0;
		
		_totalBar.UpdateBar(0);

		movesField.text = "100";
				
		_finalTotalLengthPercent = 0;
		_returnAngle = 0;
		_angle = Vector3.zero;

		movesField.Commit();
		
		ResetIndicatorsPool();
	}
	
	#endregion
}
