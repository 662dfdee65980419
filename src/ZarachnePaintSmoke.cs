/*
 * Fades a single paint-smoke puff and then destroys it. Setup must be called right after
 * Instantiate, since Update relies on the sprite and color it assigns.
 */
using UnityEngine;

public class ZarachnePaintSmoke : MonoBehaviour {

	private Color _color;
	private exAtlas _atlas;
	private exSprite _sprite;
	private int _smokeSpriteIndex;

	public void Setup(Color color) {
		_color = color;
		_sprite = gameObject.GetComponent<exSprite>();
		_sprite.renderCamera = Global.OrthographicCamera;
		_atlas = _sprite.atlas;
		// The integer Range excludes its upper bound, so this picks one of the sprites "smoke-1"
		// to "smoke-4".
		_smokeSpriteIndex = Random.Range(1, 5);
		_sprite.SetSprite(_atlas, _atlas.GetIndexByName("smoke-"+_smokeSpriteIndex.ToString()), false);
		_sprite.color = _color;
	}
	void Start () {
	}
	void Update () {
		// This is per frame: from alpha 1, the puff lasts about 125 frames.
		_color.a -= 0.008f;
		if(_color.a <= 0.001f) DestroyItem();
		_sprite.color = _color;
	}
	public void DestroyItem() {
		Destroy(gameObject);
	}
}
