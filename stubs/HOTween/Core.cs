// Stand-in for HOTween (Holoville.HOTween): a small working tween engine with the members the game calls.
// This file: the callback types and the Plugins namespace the game's files use.
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	// TweenEvent lives in Holoville.HOTween (files that only say `using Holoville.HOTween;` name it).
	/// <summary>What a TweenCallbackWParms receives: the parameters given with the callback.</summary>
	public class TweenEvent
	{
		readonly object[] _parms;

		internal TweenEvent(object[] parms)
		{
			_parms = parms;
		}

		public object[] parms { get { return _parms; } }
	}
}

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween.Plugins
{
	// HOTween's plugins (PlugVector3Path and the like) are not used by the game; the namespace exists
	// because some of its files say `using Holoville.HOTween.Plugins;`.
	internal static class PluginsPlaceholder { }
}
