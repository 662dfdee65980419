/*
 * Links an existing list of Segments into a hinged chain in Awake. Each segment gets a rigidbody
 * if it has none, the combined constraints, and a hinge about Z. The hinge anchor sits at half the
 * height of the segment's combined renderer bounds, and limits, motor and spring are turned on.
 */
using UnityEngine;

public class RopeBehavior : MonoBehaviour
{
    public GameObject[] Segments;
    public RigidbodyConstraints[] Constraints;
	
    private RigidbodyConstraints _constraints;
    private int _segmentsAmount;
    private int _constraintsAmount;
    private GameObject _lastSegment;
	
	void Awake(){
		_constraintsAmount = Constraints.Length;
		
        for(int i = 0; i < _constraintsAmount; i++){
            _constraints |= Constraints[i];
        }
		
		_segmentsAmount = Segments.Length;
		for(int i = 0; i < _segmentsAmount; i++){
			GameObject go = Segments[i];
			
			// A Rigidbody is added when missing, because the joint and the constraints need one.
			if(go.rigidbody == null) go.AddComponent<Rigidbody>();
			
			go.rigidbody.constraints = _constraints;
			
			var joint = GetHingeJoint(go);
			joint.axis = new Vector3(0, 0, 1);
				joint.anchor = new Vector3(0, GetGameObjectBounds(go).size.y * .5F, 0);
				
				joint.useLimits = true;
				joint.useMotor = true;
				joint.useSpring = true;
			// The first segment has no connected body, so Unity attaches its hinge to a fixed
			// point in the world.
			if(_lastSegment) joint.connectedBody = _lastSegment.rigidbody;
			
			_lastSegment = go;
		}
    }

    HingeJoint GetHingeJoint(GameObject gameObject){
        var joint = gameObject.GetComponent<HingeJoint>();
        if (joint == null)
        {
            joint = gameObject.AddComponent<HingeJoint>();
        }

        return joint;
    }
	
	/// <summary>
	/// Needs a Renderer on the object or on a child; otherwise the call below fails.
	/// </summary>
	Bounds GetGameObjectBounds(GameObject gameObject){
		Bounds bounds;
		
		if(gameObject.renderer){
			bounds = gameObject.renderer.bounds;
		}else{
			bounds = gameObject.transform.GetComponentInChildren<Renderer>().bounds;
		}

		AddChildrenToBounds(gameObject.transform, ref bounds);
		
		return bounds;
	}

	/// <summary>
	/// Walks every descendant in depth order, growing the bounds to hold each renderer's corners.
	/// </summary>
	void AddChildrenToBounds(Transform child, ref Bounds bounds){
		foreach(Transform c in child){
			if(c.renderer){
				bounds.Encapsulate(c.renderer.bounds.min);
				bounds.Encapsulate(c.renderer.bounds.max);
			}

			AddChildrenToBounds(c, ref bounds);
		}
	}
}
