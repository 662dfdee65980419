using UnityEngine;

/// <summary>
/// Pools one box collider per node index and builds them lazily.
/// </summary>
public class TailColliders : MonoBehaviour {


	public static readonly string TAG = "TailSegment";
	public GameObject TailColliderSegment;
	public bool AllowAddColliders = true;
	public float Precision = 10f;

	private int lgt = Monkey.INKAMOUNT;
	private Vector3 frstPos;
	private Vector3 scndPos;
	private float sqrd;
	private float d;
	private float dy;
	private float dx;
	private float az;
	private Quaternion angle;
	private GameObject tgo;
	private BoxCollider tbc;
	private Vector3 _lcp = Vector3.zero;
	
	private GameObject[] pool;
	
	private float _sqrP;
	private int _lpi;

	private void Start () {
		_sqrP = Precision * Precision;
		pool = new GameObject[lgt];
	}

	public void DisableCollider( int i ) {
		if( i < 0 || i >= lgt ) {
			return;
		}

		if( pool[i] != null ) {
			pool[i].collider.enabled = false;
		}
	}

	public void AddColliders( Vector3[] c , int ci ) {
		if( ci >= lgt ) {
			return;
		}

		if( !AllowAddColliders ){
			return;
		}

		// A zero point marks a missing end, so nothing is added. A point truly at the origin is
		// skipped for the same reason.
		if( c[0] == Vector3.zero || c[1] == Vector3.zero ) {
			return;
		}

		frstPos = _lcp != Vector3.zero ? _lcp : c[0];
		scndPos = c[1];
		frstPos.z = scndPos.z = 0;
		
		sqrd = ( frstPos - scndPos ).sqrMagnitude;
		
		// Segments shorter than Precision are not added. The start point is carried forward until
		// the gap reaches it; for example, Precision 10 means 100 squared units.
		if( sqrd < _sqrP ) {
			_lcp = frstPos;
			return;
		}

		_lcp = Vector3.zero;

		d = Mathf.Sqrt( sqrd );
		dy = frstPos.y - scndPos.y;
		dx = frstPos.x - scndPos.x;
		
		az = Mathf.Atan2( dy, dx ) * Mathf.Rad2Deg;
		angle = Quaternion.Euler( new Vector3( 0f, 0f, az ) );
		
		if( pool[ci] == null ) {
			pool[ci] = Instantiate( TailColliderSegment ) as GameObject;
			pool[ci].name =  transform.parent.name + "_TailCollider_" + ci;
			pool[ci].transform.parent = transform;
		}
		
		pool[ci].transform.position = frstPos;
		pool[ci].transform.rotation = angle;
		pool[ci].layer = Global.TAILS_COLLIDERS_LAYER;
		
		tbc = pool[ci].collider as BoxCollider;
		tbc.size = new Vector3( d, 15f, 15f );
		// The box stretches back from the first point toward the second, along the rotated
		// negative x axis.
		tbc.center = new Vector3( -d*0.5f, 0f, 0f );
		
		tbc.enabled = true;

		_lpi = ci + 1;
		
	}

	public void Reset() {
		_lcp = Vector3.zero;
		// _lpi is one past the last used index, so every collider used so far is disabled.
		for( int i = 0; i < _lpi; i++ ) {
			if( pool[i] != null ) {
				pool[i].collider.enabled = false;
			}
		}
		_lpi = 0;
	}

}
