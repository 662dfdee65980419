/*
 * Checks camera effects by holding input and watching where the camera goes. Follow puts a camera
 * at z -500 with the effect under test and reapplies the held input before each of 120 frames. It
 * then expects the camera to sit at the given x, keep its depth and turn slightly towards +x.
 * After release and another 120 frames, the camera must be back at x 0 and facing straight ahead.
 * The second test builds billboards and a sprite while inactive, activates them together, and
 * checks which camera each one ends up using.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CameraEffectTests : GameTest
	{
		static void Follow<T>(Action hold, Action release, float x) where T : MonoBehaviour
		{
			GameObject cam = new GameObject("Cam");
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 0, -500);
			cam.AddComponent<T>();
			// hold runs before every frame so that the input is present in each update, not only
			// in the first.
			for (int i = 0; i < 120; i++) { hold(); Frames(1); }
			Assert.Equal(x, cam.transform.position.x, 1);
			Assert.Equal(-500f, cam.transform.position.z, 3);
			// A small positive forward.x means the camera has turned a little to the right,
			// towards the side it moved.
			Assert.InRange(cam.transform.forward.x, 0.001f, 0.2f);
			release();
			Frames(120);
			Assert.Equal(0f, cam.transform.position.x, 1);
			Assert.InRange(cam.transform.forward.x, -0.01f, 0.01f);
			UnityEngine.Object.Destroy(cam);
		}

		[Fact]
		public void LookAtEffectsFollowTheirInputWithinTheClampAndReturnToCentre()
		{
			// A point 100 px right of the screen centre, shared by the mouse and the touch.
			Vector3 right = new Vector3(Screen.width / 2 + 100, Screen.height / 2, 0);
			// Offset 100 px (or axis 1 x 100) is clamped twice by 0.4: 16; tilt 0.3 x 10 is not clamped: 3.
			Follow<LookAtMouse>(delegate { Input.mousePosition = right; Input.SetMouseButton(0, true); }, delegate { Input.SetMouseButton(0, false); }, 16f);
			Follow<LookAtTouch>(delegate { Input.SetTouch(right, TouchPhase.Stationary); }, delegate { }, 16f);
			Follow<LookAtKeyboard>(delegate { Input.HoldKey(KeyCode.RightArrow, true); Input.SetAxis("Horizontal", 1f); },
				delegate { Input.HoldKey(KeyCode.RightArrow, false); }, 16f);
			Follow<LookAtTilt>(delegate { Input.acceleration = new Vector3(0.3f, 0, -1); }, delegate { Input.acceleration = new Vector3(0, 0, -1); }, 3f);
		}

		[Fact]
		public void BackgroundBillboardsFacePerspectiveCameraAndSpritesTakeTheirCamera()
		{
			Camera ortho = Example.Scene.MakeCameras();
			GameObject background = new GameObject("Background");
			// Kept inactive while children and components are added, so nothing starts until the
			// activation further down finds everything in place.
			background.SetActive(false);
			background.AddComponent<BackgroundItem>();
			GameObject tree = new GameObject("Tree");
			tree.transform.parent = background.transform;
			tree.transform.position = new Vector3(100, 50, 0);
			// The orthographic camera given here is expected to be replaced by the perspective
			// one.
			tree.AddComponent<Billboard>().CameraToLook = ortho;
			// The copy is parented on its own and flipped, so it should face exactly away from the
			// direction the tree faces.
			GameObject flipped = (GameObject)UnityEngine.Object.Instantiate(tree);
			flipped.transform.parent = background.transform;
			flipped.GetComponent<Billboard>().Flip = true;
			GameObject sprite = new GameObject("Sprite");
			sprite.SetActive(false);
			sprite.AddComponent<exSprite>();
			sprite.AddComponent<AutoCamera>().type = CameraTypeEnum.Orthographic;
			sprite.AddComponent<AutoSize>();
			sprite.AddComponent<Camera>();
			background.SetActive(true);
			sprite.SetActive(true);
			int height = Screen.height;
			// A screen height of 800 holds only for the first frame, and the sprite's camera must
			// take half of it, 400, as its orthographic size.
			Screen.height = 800;
			Frames(1);
			Screen.height = height;

			Assert.Same(Global.PerspectiveCamera, tree.GetComponent<Billboard>().CameraToLook);
			// The expected facing is 100 back towards x 0 and 500 along -z, normalised, with no
			// vertical part even though the tree stands at y 50.
			Vector3 toCamera = new Vector3(-100, 0, -500).normalized;
			Assert.True((tree.transform.forward - toCamera).magnitude < 1e-3f);
			Assert.True((flipped.transform.forward + toCamera).magnitude < 1e-3f);
			// AutoCamera set to Orthographic hands the sprite the same camera that MakeCameras
			// returned.
			Assert.Same(ortho, sprite.GetComponent<exSprite>().renderCamera);
			Assert.Equal(400f, sprite.camera.orthographicSize);
		}
	}
}
