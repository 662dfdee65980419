/*
 * Pages a target horizontally by drag. Touch-down records the start point and the offset between
 * the target and the touch projected onto the z = 0 plane. Each frame of a held touch eases the
 * target toward the finger, and release snaps to the neighbouring page or back to the current one.
 * Init must run before ActivePage, which measures pages from the recorded initial position.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class Scrollable : MonoBehaviour {

	public GameObject target;

	private Camera cam;

	private Vector3 initialPosition;
	private Vector3 offset;
	private Vector3 startPosition;
	private Plane plane;

	private bool dragging = false;

	public int totalPage = 0;

	public PaginationController pagination;

	private int currentPage = 0;

	public float pageSizeW = 698f;

	public float inputMoviment = 200f;

	public void Init(){
		initialPosition = target.transform.localPosition;

		// Touches are projected onto this z = 0 plane, whose normal is -forward.
		plane = new Plane (-Vector3.forward, new Vector3 (0, 0, 0));

		if (pagination) {
			// With one page or fewer, the indicator is hidden and dropped and this component is
			// disabled. Without a pagination object the component stays enabled.
			if(totalPage > 1){
				pagination.Init(totalPage);
				pagination.OnPageChange = (int index) => {
					ActivePage(index, true);
				};


			}else{
				pagination.gameObject.SetActive(false);
				pagination = null;

				this.enabled = false;

			}
		}
    
    // If Init runs while time is scaled below 1, a coroutine also calls Update every frame until
    // Destroy stops it.
    if(Time.timeScale < 1)
	  {
	    StartCoroutine("UpdateCheckDrag");
	  }
  	

	}

  public void Destroy()
  {
    StopCoroutine("UpdateCheckDrag");
  }

  System.Collections.IEnumerator UpdateCheckDrag()
  {
    while(true)
    {
      Update();

      yield return null;
    }
  }


	Vector3 GetPosOffset(Vector3 position){

		Ray ray = Global.OrthographicCamera.ScreenPointToRay (position);

		float distance;

		if (plane.Raycast (ray, out distance)) {
				
			return ray.GetPoint(distance);
		}

		// A ray that misses the plane returns the origin.
		return Vector3.zero;
	}

	Vector3 GetFinalPosition(Vector3 position){
		
		Vector3 position2 = GetPosOffset(position) + offset;

		position2.y = target.transform.localPosition.y;

		return position2;
	}

	/// <summary>
	/// Subtracting a third of the gap each frame eases the target toward the finger: a gap of 90
	/// units gives a 30 unit step.
	/// </summary>
	Vector3 GetEasePosition(Vector3 position){

		return (target.transform.localPosition - GetFinalPosition (position))/3f;
	}

	void OnMouseDown(){

		this.StartDrag (Input.mousePosition);

	}

	void StartDrag(Vector3 position){
		startPosition = position;

		HOTween.Kill(target.transform);
		
		dragging = true;

		offset = target.transform.localPosition - GetPosOffset (position);
	}
	
	private Touch _touch;


	void Update(){

		if(Input.touchCount == 1){
			_touch = Input.GetTouch(0);

			if(_touch.phase == TouchPhase.Began){
				StartDrag(_touch.position);
			} else if(_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled){
				if(dragging)
					EndDrag(_touch.position);
			}

			// On the Began frame this sets dragging back to false, so the target follows only on
			// Moved or Stationary frames.
			dragging = _touch.phase == TouchPhase.Moved || _touch.phase == TouchPhase.Stationary;

			if(dragging)
				target.transform.position -= GetEasePosition(_touch.position);
		}
	}

	void EndDrag(Vector3 position){
		dragging = false;

		// A release with no horizontal movement leaves the target in place. With inputMoviment
		// 200, a swipe from x 500 to 250 goes to the next page, clamped to the last; a swipe from
		// 500 to 400 snaps back to the current page.
		if((startPosition - position).x != 0){
			// para o lado esquerdo
			if(startPosition.x > position.x){
				if (startPosition.x - position.x > this.inputMoviment) {
					if(currentPage + 1 < totalPage)
						ActivePage(currentPage + 1, true);
					else 
						ActivePage(totalPage-1, true);
				}else{
					ActivePage(currentPage, true);
				}
			} else {
				if (position.x - startPosition.x > this.inputMoviment) {
						if(currentPage - 1 >= 0)
							ActivePage(currentPage - 1, true);
						else
							ActivePage(0, true);
				}else{
					ActivePage(currentPage, true);
				}
			}
		}
	}

	void OnMouseUp(){
		EndDrag (Input.mousePosition);
	}

	public void ActivePage(int page, bool animate = true){
		currentPage = page;

		// Page 2 with pageSizeW 698 and initial x 0 ends at x -1396. Earlier tweens are killed so
		// they do not fight this one, and the time-scale-independent update keeps it moving while
		// the game is paused.
		float value = (page * -pageSizeW + initialPosition.x);

		HOTween.Kill (target.transform);

		Vector3 endPosition = new Vector3 (value, initialPosition.y, initialPosition.z);


		if (animate) {
			TweenParms parms = new TweenParms ().Prop ("localPosition", endPosition)
			.Ease(EaseType.EaseOutBack)
				.UpdateType (UpdateType.TimeScaleIndependentUpdate);
		
			HOTween.To (target.transform, 0.6f, parms);
		} else {
			target.transform.localPosition = endPosition;
		}
		
		
		if(this.pagination != null)
			pagination.ActiveItem (page);
		
	}
}
