using UnityEngine;

/// <summary>
/// The tip of a tail: follows the tail's last node, faces the way it goes and takes the colour of
/// the tail. Tail shows and hides its renderer.
/// </summary>
public class TailTip : MonoBehaviour {

	public Vector3 OriginalPosition;
	public Quaternion OriginalRotation = Quaternion.identity;

	public void ResetPosition() {
		transform.position = new Vector3(OriginalPosition.x, OriginalPosition.y, transform.position.z);
		transform.rotation = OriginalRotation;
		renderer.enabled = true;
	}

	/// <summary>
	/// Faces the way the tip moves; a returning tip moves backwards, so it faces the other way.
	/// </summary>
	public void SetPosition(Vector3 position, bool returning) {
		Vector2 direction = (Vector2)position - (Vector2)transform.position;

		if (direction.sqrMagnitude > 0f) {
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + (returning ? 180f : 0f);
			transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
		}

		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	public void SetTailTipSprite(int colorId) {
		exSprite sprite = GetComponent<exSprite>();
		sprite.color = Colors.Instance.GetAllMonkeyColors()[colorId];
		sprite.Commit();
	}
}
