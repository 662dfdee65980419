/// <summary>
/// Counts touch movements for the best-path check. Add increments once per press and updates
/// BestPathMovements, ignoring repeats until Release. Each new instance replaces the static
/// Instance.
/// </summary>
[System.Serializable]
public class MovementCounter {
	
	private int _count;
	private bool _fingerDown;
	private static MovementCounter _instance;

	public MovementCounter(){
		_instance = this;
	}
	
	public int Count{
		get{
			return _count;
		}
	}
	
	public static MovementCounter Instance{
		get{
			return _instance;
		}
	}
	
	public void Add(){

		if( ! _fingerDown ){
			_count ++;
			BestPathMovements.Instance.UpdateMovements();
		}
		
		_fingerDown = true;

	}

	public void Release(){
		_fingerDown = false;
	}
	
	public void Reset(){
		_count = 0;
		_fingerDown = false;
	}
	
	
}
