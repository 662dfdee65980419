/*
 * Checks the vine pieces. Rope builds its own chain of segments from a prefab, RopeBehavior hinges
 * together segments it is handed, and Spawner instantiates prefabs by index or by name. Each
 * component is added to an inactive object, its fields are set, and only then is the object
 * activated, so the component wakes with its inputs already in place.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RopeTests : GameTest
	{
		/// <summary>
		/// A test segment with a renderer and a scale of (1, 2, 1); the expected heights below step
		/// by that Y scale of 2.
		/// </summary>
		static GameObject Segment(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<Renderer>();
			go.transform.localScale = new Vector3(1, 2, 1);
			return go;
		}

		[Fact]
		public void RopeBuildsItsSegmentsUpwardAndHingesEachToTheOneBelow()
		{
			GameObject prefab = Segment("Link");
			Resources.Register("Link", prefab);
			GameObject vine = new GameObject("Vine");
			GameObject holder = new GameObject("Rope");
			// Kept inactive until the fields below are set.
			holder.SetActive(false);
			holder.transform.parent = vine.transform;
			holder.transform.position = new Vector3(0, 10, 0);
			Rope rope = holder.AddComponent<Rope>();
			rope.SegmentPrefab = prefab;
			rope.Amount = 3;
			// Two constraint flags that each segment's rigidbody is expected to carry OR-ed
			// together.
			rope.Constraints = new[] { RigidbodyConstraints.FreezePositionZ, RigidbodyConstraints.FreezeRotationX };
			holder.SetActive(true);
			Frames(1);

			// An Amount of 3 yields four children, VineSegment0 to VineSegment3.
			Assert.Equal(4, holder.transform.childCount);
			for (int k = 0; k <= 3; k++) {
				GameObject s = holder.transform.Find("VineSegment" + k).gameObject;
				// Heights run 4, 6, 8, 10, so the top segment, VineSegment3, sits at the holder's
				// y of 10.
				Assert.Equal(4f + 2f * k, s.transform.position.y, 3);
				Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX, s.rigidbody.constraints);
				// Only the top segment is kinematic; the hinge check covers the middle segments 1
				// and 2.
				Assert.Equal(k == 3, s.rigidbody.isKinematic);
				if (k > 0 && k < 3) Assert.Same(holder.transform.Find("VineSegment" + (k - 1)).rigidbody, s.GetComponent<HingeJoint>().connectedBody);
			}
			Assert.Null(GameObject.Find("Link(Clone)"));
		}

		[Fact]
		public void RopeBehaviorHingesExistingSegmentsInOrder()
		{
			GameObject a = Segment("A"), b = Segment("B");
			// Gives B a child Leaf at y 3; the anchor of 2.5 checked at the end is measured with
			// this child in place.
			Segment("Leaf").transform.parent = b.transform;
			b.transform.Find("Leaf").position = new Vector3(0, 3, 0);
			GameObject go = new GameObject("Rope");
			go.SetActive(false);
			RopeBehavior rope = go.AddComponent<RopeBehavior>();
			rope.Segments = new[] { a, b };
			rope.Constraints = new RigidbodyConstraints[0];
			go.SetActive(true);

			// The first segment gets a hinge with no connected body, and the second hinges to the
			// first with limits, motor and spring all on.
			Assert.Null(a.GetComponent<HingeJoint>().connectedBody);
			HingeJoint joint = b.GetComponent<HingeJoint>();
			Assert.Same(a.rigidbody, joint.connectedBody);
			Assert.True(joint.useLimits && joint.useMotor && joint.useSpring);
			Assert.Equal(2.5f, joint.anchor.y, 3);
		}

		[Fact]
		public void SpawnerSpawnsByIndexAndByName()
		{
			GameObject go = new GameObject("Spawner");
			go.SetActive(false);
			Spawner spawner = go.AddComponent<Spawner>();
			spawner.Prefabs = new[] { new GameObject("Fruit"), new GameObject("Spider") };
			Resources.Register("Fruit", spawner.Prefabs[0]);
			Resources.Register("Spider", spawner.Prefabs[1]);
			go.SetActive(true);

			GameObject byIndex = Spawner.Instance.SpawnByIndex(1, new Vector3(1, 2, 0), Quaternion.identity, go.transform);
			Assert.Equal("Spider(Clone)", byIndex.name);
			Assert.Same(go.transform, byIndex.transform.parent);
			Assert.Equal("Fruit(Clone)", Spawner.Instance.SpawnByName("Fruit").name);
			// A name with no matching prefab returns null.
			Assert.Null(Spawner.Instance.SpawnByName("Monkey"));
		}
	}
}
