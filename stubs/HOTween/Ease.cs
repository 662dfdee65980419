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
			case EaseType.Linear: return time;
			case EaseType.EaseInSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
			case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.EaseInOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
			case EaseType.EaseInQuad: return In(t, 2);
			case EaseType.EaseOutQuad: return Out(t, 2);
			case EaseType.EaseInOutQuad: return InOut(t, 2);
			case EaseType.EaseInCubic: return In(t, 3);
			case EaseType.EaseOutCubic: return Out(t, 3);
			case EaseType.EaseInOutCubic: return InOut(t, 3);
			case EaseType.EaseInQuart: return In(t, 4);
			case EaseType.EaseOutQuart: return Out(t, 4);
			case EaseType.EaseInOutQuart: return InOut(t, 4);
			case EaseType.EaseInQuint: return In(t, 5);
			case EaseType.EaseOutQuint: return Out(t, 5);
			case EaseType.EaseInOutQuint: return InOut(t, 5);
			case EaseType.EaseInExpo: return (float)Math.Pow(2, 10 * t - 10);
			case EaseType.EaseOutExpo: return (float)(1 - Math.Pow(2, -10 * t));
			case EaseType.EaseInOutExpo:
				return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
			case EaseType.EaseInCirc: return (float)(1 - Math.Sqrt(1 - t * t));
			case EaseType.EaseOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case EaseType.EaseInOutCirc:
				return (float)(t < 0.5 ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1) / 2);
			case EaseType.EaseInElastic: {
				double c = 2 * Math.PI / 3;
				return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * c));
			}
			case EaseType.EaseOutElastic: {
				double c = 2 * Math.PI / 3;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * c) + 1);
			}
			case EaseType.EaseInOutElastic: {
				double c = 2 * Math.PI / 4.5;
				return (float)(t < 0.5
					? -(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c)) / 2
					: Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c) / 2 + 1);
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
			case EaseType.EaseInBounce: return (float)(1 - BounceOut(1 - t));
			case EaseType.EaseOutBounce: return (float)BounceOut(t);
			case EaseType.EaseInOutBounce:
				return (float)(t < 0.5 ? (1 - BounceOut(1 - 2 * t)) / 2 : (1 + BounceOut(2 * t - 1)) / 2);
			}
			return time;
		}

		static float In(double t, int power) { return (float)Math.Pow(t, power); }
		static float Out(double t, int power) { return (float)(1 - Math.Pow(1 - t, power)); }

		static float InOut(double t, int power)
		{
			return (float)(t < 0.5 ? Math.Pow(2, power - 1) * Math.Pow(t, power) : 1 - Math.Pow(-2 * t + 2, power) / 2);
		}

		static double BounceOut(double t)
		{
			const double n = 7.5625, d = 2.75;
			if (t < 1 / d) return n * t * t;
			if (t < 2 / d) { t -= 1.5 / d; return n * t * t + 0.75; }
			if (t < 2.5 / d) { t -= 2.25 / d; return n * t * t + 0.9375; }
			t -= 2.625 / d;
			return n * t * t + 0.984375;
		}
	}
}
