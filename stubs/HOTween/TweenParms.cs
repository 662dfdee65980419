// Stand-in for HOTween (Holoville.HOTween): a small working tween engine with the members the game calls.
// This file: TweenParms, the fluent description of a tween handed to HOTween.To / From.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal class PropSpec
		{
			internal string name;
			internal object value;
		}

		internal class Callback
		{
			internal TweenDelegate.TweenCallback plain;
			internal TweenDelegate.TweenCallbackWParms withParms;
			internal object[] parms;
		}

		internal readonly List<PropSpec> props = new List<PropSpec>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
		internal Callback onStart;
		internal Callback onUpdate;
		internal Callback onComplete;

		/// <summary>Tweens the public field or property p_propName of the target to p_endVal.</summary>
		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new PropSpec { name = p_propName, value = p_endVal });
			return this;
		}

		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }

		/// <summary>p_loops -1 loops forever.</summary>
		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		public TweenParms UpdateType(UpdateType p_updateType) { updateType = p_updateType; return this; }

		public TweenParms OnStart(TweenDelegate.TweenCallback p_function) { onStart = Plain(p_function); return this; }
		public TweenParms OnStart(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) { onStart = WithParms(p_function, p_funcParms); return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = Plain(p_function); return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) { onUpdate = WithParms(p_function, p_funcParms); return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = Plain(p_function); return this; }

		static Callback Plain(TweenDelegate.TweenCallback f) { return f == null ? null : new Callback { plain = f }; }

		static Callback WithParms(TweenDelegate.TweenCallbackWParms f, object[] parms)
		{
			return f == null ? null : new Callback { withParms = f, parms = parms ?? new object[0] };
		}
	}
}
