// Stand-in for ex2D (the 2D sprite renderer): exSprite, exSpriteFont, exAtlas, exSpriteAnimation and its clips
// as plain holders of what is set on them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace ex2D
{
	// Like ex2D's planes, a sprite draws through a MeshRenderer of its own.
	[RequireComponent(typeof(MeshRenderer))]
	public class exPlane : MonoBehaviour
	{
		public Camera renderCamera;
		public Vector2 offset = Vector2.zero;
		public float width;
		public float height;
		public bool customSize;

		public virtual void Commit() { }
	}

	public class exSpriteBase : exPlane
	{
		public Color color = Color.white;
		public Vector2 scale = Vector2.one;

		// Mirrors the sprite horizontally by negating its x scale.
		public void HFlip() { scale.x = -scale.x; }
	}

	public class exAtlas : Object
	{
		[System.Serializable]
		public class Element
		{
			public string name;
		}

		public Element[] elements = new Element[0];

		public int GetIndexByName(string name)
		{
			for (int i = 0; i < elements.Length; i++)
				if (elements[i].name == name) return i;
			return -1;
		}
	}

	public class exSprite : exSpriteBase
	{
		public exAtlas atlas;
		public int index = -1;

		public exSpriteAnimation spanim { get { return GetComponent<exSpriteAnimation>(); } }

		public void SetSprite(exAtlas atlas, int index) { SetSprite(atlas, index, true); }

		/// <summary>
		/// useSpriteSize is ignored here, so width and height stay as they were set, where ex2D
		/// resizes the sprite to its atlas element.
		/// </summary>
		public void SetSprite(exAtlas atlas, int index, bool useSpriteSize)
		{
			this.atlas = atlas;
			this.index = index;
		}
	}

	public class exSpriteFont : exSpriteBase
	{
		public string text = string.Empty;
		public bool useMultiline;
		public bool useOutline;
		public Color topColor = Color.white;
		public Color botColor = Color.white;
		public Color outlineColor = Color.black;
	}

	[System.Serializable]
	public class exSpriteAnimClip : Object
	{
		[System.Serializable]
		public class FrameInfo
		{
		}

		public List<FrameInfo> frameInfos = new List<FrameInfo>();
		public float speed = 1f;
	}

	public class exSpriteAnimState
	{
		public float speed = 1f;
		public int frame;

		public exSpriteAnimState(exSpriteAnimClip clip) { speed = clip.speed; }
	}

	public class exSpriteAnimation : MonoBehaviour
	{
		readonly Dictionary<string, exSpriteAnimState> _states = new Dictionary<string, exSpriteAnimState>();
		exSpriteAnimState _current;

		public exSpriteAnimClip defaultAnimation;
		public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
		public bool playAutomatically;

		exSpriteAnimState GetState(string name)
		{
			exSpriteAnimState state;
			if (_states.TryGetValue(name, out state)) return state;
			exSpriteAnimClip clip = defaultAnimation != null && defaultAnimation.name == name ? defaultAnimation : animations.Find(c => c != null && c.name == name);
			if (clip == null) return null;
			_states[name] = state = new exSpriteAnimState(clip);
			return state;
		}

		public exSpriteAnimState GetCurrentAnimation() { return _current; }

		public void Play(string name) { Play(name, 0); }

		public void Play(string name, int frame)
		{
			_current = GetState(name);
			if (_current != null) _current.frame = frame;
		}

		public void PlayDefault() { if (defaultAnimation != null) Play(defaultAnimation.name); }

		public void SetFrame(string name, int frame)
		{
			exSpriteAnimState state = GetState(name);
			if (state == null) return;
			_current = state;
			state.frame = frame;
		}

		public void Stop() { _current = null; }
		/// <summary>
		/// Unlike in ex2D, no frame ever advances on its own in this stub, so Pause has nothing to
		/// stop.
		/// </summary>
		public void Pause() { }
	}
}
