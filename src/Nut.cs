/// <summary>
/// The plain fruit of the "Nut" prefab, which a spider's sensor paints in its colour for a while.
/// </summary>
public class Nut : AbstractGoodItem {

	public override void Paint(int colorId, bool temp = false, float tempSeconds = 5, bool forcePaint = false, bool wasTempPaint = false) {
		base.Paint(colorId, temp, tempSeconds, forcePaint, wasTempPaint);
	}
}
