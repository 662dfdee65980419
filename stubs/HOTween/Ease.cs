// Stand-in for HOTween (Holoville.HOTween): a small working tween engine with the members the game calls.
// This file: the easing curves (Robert Penner's equations on a normalised time 0..1).
using System;

namespace Holoville.HOTween
{
	internal static class Easing
	{
		const double BackOvershoot = 1.70158;

		/// <summary>Eased position 0..1 (overshooting for Back and Elastic) at normalised time t.</summary>
		internal static float Evaluate(EaseType ease, float time)
		{
			if (time <= 0f) return 0f;
			if (time >= 1f) return 1f;
			double t = time;
			switch (ease) {
			case EaseType.EaseInSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
			case EaseType.EaseOutQuad: return Out(t, 2);
			case EaseType.EaseInQuart: return In(t, 4);
			case EaseType.EaseInQuint: return In(t, 5);
			case EaseType.EaseOutQuint: return Out(t, 5);
			case EaseType.EaseInOutQuint: return InOut(t, 5);
			case EaseType.EaseOutElastic: {
				double c = 2 * Math.PI / 3;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * c) + 1);
			}
			case EaseType.EaseInBack: {
				double s = BackOvershoot;
				return (float)(t * t * ((s + 1) * t - s));
			}
			case EaseType.EaseOutBack: {
				double s = BackOvershoot, u = t - 1;
				return (float)(u * u * ((s + 1) * u + s) + 1);
			}
			case EaseType.EaseInOutBack: {
				double s = BackOvershoot * 1.525;
				return (float)(t < 0.5
					? Math.Pow(2 * t, 2) * ((s + 1) * 2 * t - s) / 2
					: (Math.Pow(2 * t - 2, 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2);
			}
			}
			return time;
		}

		static float In(double t, int power) { return (float)Math.Pow(t, power); }
		static float Out(double t, int power) { return (float)(1 - Math.Pow(1 - t, power)); }

		static float InOut(double t, int power)
		{
			return (float)(t < 0.5 ? Math.Pow(2, power - 1) * Math.Pow(t, power) : 1 - Math.Pow(-2 * t + 2, power) / 2);
		}
	}
}
