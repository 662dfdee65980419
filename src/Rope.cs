/*
 * Builds a rope of hinged segments from a prefab in Awake. It measures one segment's height from a
 * temporary copy, then creates Amount+1 segments starting Amount heights below the object and
 * stacking upward. Each segment is parented to this object and given the combined constraints.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
	public GameObject SegmentPrefab;
    public int Amount;
    public RigidbodyConstraints[] Constraints;
	
    private Vector3 _pos;
    private GameObject _lastSegment;
    private int _constraintsAmount;
    private float _segmentHeight;
    private RigidbodyConstraints _constraints;	
    
    void Awake(){
		// The copy is placed far away so it is not seen before it is destroyed.
		GameObject probe = Instantiate(SegmentPrefab, new Vector3(10000, 10000, 0), Quaternion.identity) as GameObject;
        _segmentHeight = probe.renderer.bounds.size.y;
        UnityEngine.Object.Destroy(probe);
		
        _constraintsAmount = Constraints.Length;
        _pos = this.transform.position;
        // For example, Amount 3 and height .5 place segments at -1.5, -1, -.5 and 0, named
        // Segment0 to Segment3 from the bottom up.
        _pos.y -= Amount * _segmentHeight;
		
        for(int i = 0; i < _constraintsAmount; i++){
            // The flags are combined with OR; an empty array leaves no constraints.
            _constraints |= Constraints[i];
        }
		
        for(int i = Amount; i >= 0; i--){
			GameObject go = Instantiate(SegmentPrefab, _pos, Quaternion.identity) as GameObject;
			
			if(go.rigidbody == null) go.AddComponent<Rigidbody>();
			
            go.transform.parent = this.transform;
            go.rigidbody.constraints = _constraints;
            // This line needs the rope object to have a parent.
            go.name = this.gameObject.transform.parent.name + "Segment" + (Amount - i);
            _pos.y += _segmentHeight;
			
			// The last segment created is kinematic and gets no hinge; every other segment hinges
			// on the segment made just before it.
			if(i == 0){
				go.rigidbody.isKinematic = true;
			}else{
				var joint = GetHingeJoint(go);
				joint.axis = new Vector3(0, 0, 1);
				joint.anchor = new Vector3(0, _segmentHeight * .5F, 0);
				
				if(_lastSegment) joint.connectedBody = _lastSegment.rigidbody;
			}
			
			_lastSegment = go;
            
        }
    }

    /// <summary>
    /// Reuses a HingeJoint already on the object, or adds one.
    /// </summary>
    HingeJoint GetHingeJoint(GameObject gameObject)
    {
        var joint = gameObject.GetComponent<HingeJoint>();
        if (joint == null)
        {
            joint = gameObject.AddComponent<HingeJoint>();
        }

        return joint;
    }
}
