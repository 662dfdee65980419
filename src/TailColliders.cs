/*
 * Keeps one pooled box collider per tail segment index, created from TailColliderSegment on first
 * use and reused afterwards. AddColliders turns a pair of nodes into a box spanning them,
 * flattened to z = 0. When the pair is closer than Precision, it carries the start point forward
 * so short moves merge into one longer box. Start must run first, because it creates the pool.
 */
using UnityEngine;

public class TailColliders : MonoBehaviour {


	public static readonly string TAG = "TailSegment";
	public GameObject TailColliderSegment;
	public bool AllowAddColliders = true;
	public float Precision = 10f;

	private int poolSize = Monkey.INKAMOUNT;
	private Vector3 frstPos;
	private Vector3 scndPos;
	private float sqrDistance;
	private float distance;
	private float dy;
	private float dx;
	private float az;
	private Quaternion angle;
	private GameObject tgo;
	private BoxCollider boxCollider;
	private Vector3 _carriedStartPos = Vector3.zero;
	
	private GameObject[] pool;
	
	private float _sqrPrecision;
	private int _usedCount;

	private void Start () {
		_sqrPrecision = Precision * Precision;
		pool = new GameObject[poolSize];
	}

	public void DisableCollider( int i ) {
		if( i < 0 || i >= poolSize ) {
			return;
		}

		if( pool[i] != null ) {
			pool[i].collider.enabled = false;
		}
	}

	/// <summary>
	/// Skips the pair when either point is zero. For example, with Precision 10, nodes 4 apart are
	/// carried forward; the next call measures from the carried start and, at 12 apart, makes one
	/// box 12 long. The box is rotated toward frstPos, and its centre is shifted back by half its
	/// length so it runs from frstPos to scndPos.
	/// </summary>
	public void AddColliders( Vector3[] nodes , int index ) {
		if( index >= poolSize ) {
			return;
		}

		if( !AllowAddColliders ){
			return;
		}

		if( nodes[0] == Vector3.zero || nodes[1] == Vector3.zero ) {
			return;
		}

		frstPos = _carriedStartPos != Vector3.zero ? _carriedStartPos : nodes[0];
		scndPos = nodes[1];
		frstPos.z = scndPos.z = 0;
		
		sqrDistance = ( frstPos - scndPos ).sqrMagnitude;
		
		if( sqrDistance < _sqrPrecision ) {
			_carriedStartPos = frstPos;
			return;
		}

		_carriedStartPos = Vector3.zero;

		distance = Mathf.Sqrt( sqrDistance );
		dy = frstPos.y - scndPos.y;
		dx = frstPos.x - scndPos.x;
		
		az = Mathf.Atan2( dy, dx ) * Mathf.Rad2Deg;
		angle = Quaternion.Euler( new Vector3( 0f, 0f, az ) );
		
		if( pool[index] == null ) {
			pool[index] = Instantiate( TailColliderSegment ) as GameObject;
			pool[index].name =  transform.parent.name + "_TailCollider_" + index;
			pool[index].transform.parent = transform;
		}
		
		pool[index].transform.position = frstPos;
		pool[index].transform.rotation = angle;
		pool[index].layer = Global.TAILS_COLLIDERS_LAYER;
		
		boxCollider = pool[index].collider as BoxCollider;
		boxCollider.size = new Vector3( distance, 15f, 15f );
		boxCollider.center = new Vector3( -distance*0.5f, 0f, 0f );
		
		boxCollider.enabled = true;

		_usedCount = index + 1;
		
	}

	public void Reset() {
		_carriedStartPos = Vector3.zero;
		// _usedCount is one past the last used index, so every collider used so far is disabled.
		for( int i = 0; i < _usedCount; i++ ) {
			if( pool[i] != null ) {
				pool[i].collider.enabled = false;
			}
		}
		_usedCount = 0;
	}

}
