using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A creature that a spider's sensor paints in its own colour for a while, so that another monkey
/// can kill it.
/// </summary>
public class Moloch : AbstractNeutralItem {

	public override void Paint(int colorId, bool temp = false, float tempSeconds = 5, bool forcePaint = false, bool wasTempPaint = false) {
		if (Data == null || Data.IsDead) {
			return;
		}

		// Painting it the colour it has already is ignored, so a sensor resting on it does not
		// prolong the paint.
		if (colorId == Data.ColorId && !forcePaint) {
			return;
		}

		Data.ColorId = colorId;

		if (!temp) {
			Data.OriginalColorId = colorId;
		}

		if (Sprite) {
			Sprite.color = Colors.Instance.GetAllMonkeyColors()[colorId];
		}

		CancelInvoke("RestoreColor");

		if (temp) {
			Invoke("RestoreColor", tempSeconds);
		}
	}

	private void RestoreColor() {
		Paint(Data.OriginalColorId, false, 0f, true, true);
	}

	protected override void ExecuteEnemyReaction() {
		CancelInvoke("RestoreColor");
		Osc.StopOscillator();

		HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnStart(OnReactionStart).OnComplete(OnReactionComplete));

		base.ExecuteEnemyReaction();
	}
}
