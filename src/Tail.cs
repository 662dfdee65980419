/*
 * Builds and retracts one monkey's drawn tail. After Init, the UpdateTail coroutine runs every
 * Frequency seconds. While the user draws, it appends input positions to _tailNodes up to the ink
 * limit, redraws the LineRenderer, adds collider segments and checks the tip against neutral
 * items. Once input stops, ReturnTail removes two or three nodes per tick from the end and
 * collects good items as the tip passes back. During a colour mix, the first monkey's tail bridges
 * toward its partner's input point instead of following its own input. When no nodes remain, the
 * tail goes idle and reports to MonkeysManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tail : MonoBehaviour {

	/** Inspector Components */
	public float Frequency = 0.01f;
	/// <summary>
	/// Used as the sphere-cast mask 1 &lt;&lt; ItemsLayer; for example, 8 gives mask 256.
	/// </summary>
	public int ItemsLayer = 8;

	public int ColorId = -1;
	public int MixColorId = -1;
	public int LastMixColorId = -1;
	/// <summary>
	/// Node position where a mix began. ReturnTail undoes the mix once retraction reaches it, and
	/// -1 means no mix.
	/// </summary>
	public int MixColorNodeIndex = -1;

	public bool IsIddle = true;
	public bool UseColliders = true;
	public bool HasInk;
	/// <summary>
	/// Ink left, computed as _inkAmount minus the last node index.
	/// </summary>
	public int RemainingInk;
	/// <summary>
	/// Extra distance past the last segment that the item sphere cast reaches.
	/// </summary>
	public float ForwardDetectionLimit = 14f;
	public bool ItemCollectionBlocked;
	public bool BadItemCollected;
	public float StartWidth = 13f;
	public float EndWidth = 13f;
	
	public bool UserIsInteracting;

	public GameObject TailColliderSegment;

	public bool IsColorMixActive;
	public bool FirstMonkeyInColorMix;
	public bool BlockFirstMonkeyLineRenderer;
	/// <summary>
	/// Capacity is Monkey.INKAMOUNT. _tailNodesAmount is both the count in use and the next free
	/// slot.
	/// </summary>
	private Vector3[] _tailNodes = new Vector3[Monkey.INKAMOUNT];
	/// <summary>
	/// Endpoints of the newest segment passed to TailColliders. A zero second point makes it skip
	/// the segment.
	/// </summary>
	private Vector3[] _colliderNodes = new Vector3[2];
	private int _tailNodesAmount;
	private int _lastTailNodeIndex;
	private LineRenderer _lineRenderer;
	
	private int _inkAmount;
	
	private Monkey _monkeyScript;
	private GameObject _tailTip;
	private TailTip _tailTipScript;
	private TailInputData _tailInputData;
	private TailColliders _tailColliders;
	private Vector3 _tailTipPosition;
	
	private Vector3 _lastCatchPosition = Vector3.zero;
	private Vector3 _lickPosition;
	private Vector3 _adjacentPosition;
	private Vector3 _direction;
	private float _distanceToCast;
	private Ray _ray;
	private int _i;
	private float _dist;
	/// <summary>
	/// Interpolation factor for bridging to the partner tail, raised by 0.1 per tick until it
	/// passes 1.
	/// </summary>
	private float _bridgeProgress;
	private int _hitsAmount;

	private RaycastHit[] _hits;
	private RaycastHit _hit;
	private float _castRadius;
	private bool _skipInput;
	/// <summary>
	/// Makes HideTailZoom run once per retraction; OnTailIddle and Reset raise it again.
	/// </summary>
	private bool _hideTailZoom = true;

	public TailInputData TailInputData{
		get{
			return _tailInputData;
		}
	}
	
	public TailColliders TailColliders{
		get{
			return _tailColliders;
		}
	}
	
	public Vector3 TailTipPosition{
		get{
			return _tailTipPosition;
		}
	}

	/// <summary>
	/// Returns the node count, which is one past the last index.
	/// </summary>
	public int NodeIndex{
		get{
			return _tailNodesAmount;
		}
	}
	
	/// <summary>
	/// Must run before Reset and before the coroutine starts, because it creates TailInputData and
	/// finds the TailTip child. The tip rotation adds 180 degrees in radians to TailAngle, then
	/// converts the sum to degrees.
	/// </summary>
	public void Init() {

		_monkeyScript = gameObject.transform.parent.GetComponent<Monkey>();
		_tailInputData = gameObject.AddComponent<TailInputData>();
		_tailInputData.Init( ColorId, transform.position );
		_tailTipScript = gameObject.transform.Find("TailTip").GetComponent<TailTip>();
		_tailTip = _tailTipScript.gameObject;
		Quaternion rotation = Quaternion.Euler( new Vector3( 0f, 0f, ( 180f * Mathf.Deg2Rad + _tailInputData.TailAngle ) * Mathf.Rad2Deg ) );
		_tailTip.transform.rotation = rotation;
		_tailTipScript.OriginalRotation = rotation;
		
		// Get the line renderer component and set it's properties
		_lineRenderer = gameObject.GetComponent<LineRenderer>();
		_lineRenderer.useWorldSpace = true;
		_lineRenderer.SetWidth( StartWidth, EndWidth );
		// The sphere-cast radius is 30% of the end width; for example, 13 gives 3.9.
		_castRadius = EndWidth * 0.3f;

		// When UseColliders is false, _tailColliders stays null, which is why every later collider
		// call checks the same flag.
		if( UseColliders ) {
			_tailColliders = gameObject.AddComponent<TailColliders>();
			_tailColliders.TailColliderSegment = TailColliderSegment;
		}
		
		StartCoroutine( "UpdateTail" );
	}

	/// <summary>
	/// Clears the nodes and sets HasInk so the next input starts at slot 0. The chained assignment
	/// at the end sets all three mix fields to -1.
	/// </summary>
	public void Reset() {
		_hideTailZoom = true;
		IsIddle = true;
		HasInk = true;
		UserIsInteracting = false;
		IsColorMixActive = false;
		FirstMonkeyInColorMix = false;
		BlockFirstMonkeyLineRenderer = false;
		
		_lastTailNodeIndex = 0;
		_tailNodesAmount = 0;
		
		// Set the tailTip to default position
		_tailTipScript.ResetPosition();
		
		_lineRenderer.SetVertexCount( 0 );
		
		_tailInputData.Reset();

		ItemCollectionBlocked = false;
		BadItemCollected = false;

		MixColorNodeIndex = LastMixColorId = MixColorId = -1;
	}

	public void CancelLineRendererBlocker() {
		IsColorMixActive = false;
		FirstMonkeyInColorMix = false;
		BlockFirstMonkeyLineRenderer = false;
	}

	/// <summary>
	/// Values below 20 are raised to 20; for example, 5 stores 20 and 35 stores 35.
	/// </summary>
	public int InkAmount{
		set{

			if( value < 20 ){
				_inkAmount = 20;
			}
			else{
				_inkAmount = value;
			}

		}get{
			return _inkAmount;
		}
	}

	/// <summary>
	/// Records the current last node index as the mix point, not the index argument. When index is
	/// 0, this tail becomes the first monkey: its end width narrows by 2 and its own drawing is
	/// blocked, so UpdateTail bridges toward the partner instead.
	/// </summary>
	public void SetFirstMixColorsNodeIndex( int index ) {
		MonkeysManager.Instance.willMixColors = false;
		MixColorNodeIndex = _lastTailNodeIndex;
		IsColorMixActive = MonkeysManager.Instance.hasMixedColors = true;
		FirstMonkeyInColorMix = ( index == 0 );

		if( FirstMonkeyInColorMix ) {
			_lineRenderer.SetWidth( StartWidth, EndWidth - 2f );
		}
		BlockFirstMonkeyLineRenderer = FirstMonkeyInColorMix && IsColorMixActive;
	}

	private IEnumerator UpdateTail() {
		while( true ) {

			_skipInput = false;

			if( ! TimeManager.IsPaused ) {

				if( ! UserIsInteracting ) {
					if( ! IsIddle ) {

						if( _hideTailZoom ) {
							HudManager.Instance.HideTailZoom();
							_hideTailZoom = false;
						}

						// Not interacting and not idle means the tail is retracting. It removes
						// two nodes per tick normally and three after a bad item or a failed
						// level; _skipInput then skips input handling for this tick.
						ReturnTail();
						ReturnTail();
						if( BadItemCollected || ItemsManager.Instance.LevelFailed ) {
							ReturnTail();
						}
						
					}
					_skipInput = true;
				}

				if( ! _skipInput ) {
					_tailInputData.UpdateInputData( _tailNodesAmount );

					if( _tailInputData.InputActive ) {
						
						// Ink is measured in nodes, so drawing stops once _tailNodesAmount reaches
						// _inkAmount.
						HasInk = _tailNodesAmount < _inkAmount;

						if( HasInk ){
							// Update the line renderer to reflect the new nodes
							if( ! BlockFirstMonkeyLineRenderer ) {
								// A node is added only while input is not stopped.
								if( ! _tailInputData.Stopped ) {
									_bridgeProgress = 0f;
									IsIddle = false;
									_tailNodes[_tailNodesAmount] = _tailInputData.inputWorldPos;
									if( IsColorMixActive ) {
										// While a mix is active, new nodes are offset by -5 on z.
										_tailNodes[_tailNodesAmount].z -= 5f;
									}
									_tailNodesAmount++;
									UpdateLineRenderer();
								}
							} else {
								// The bridge waits until the partner has any input. It then
								// interpolates from this tail's input point to the partner's in
								// steps of 0.1, each node keeping the previous node's z, so at
								// least one node must already exist. After that, one final node
								// lands on the partner's point, the partner's MixColorNodeIndex
								// takes its node count, and the tip is hidden so this branch runs
								// once.
								if( _monkeyScript.OtherMonkeyScript.TailScript.TailInputData.inputRoughWorldPos != Vector3.zero ) {
									if( _bridgeProgress <= 1f ) {
										IsIddle = false;
										_tailNodes[_tailNodesAmount] = Vector3.Lerp( TailInputData.inputWorldPos, _monkeyScript.OtherMonkeyScript.TailScript.TailInputData.inputWorldPos, _bridgeProgress );
										_tailNodes[_tailNodesAmount].z = _tailNodes[_tailNodesAmount - 1].z;
										_tailNodesAmount++;
										UpdateLineRenderer();
										_bridgeProgress += 0.1f;
									} else if( _tailTipScript.renderer.enabled ) {
										_monkeyScript.OtherMonkeyScript.TailScript.MixColorNodeIndex = _monkeyScript.OtherMonkeyScript.TailScript.NodeIndex;
										_tailNodes[_tailNodesAmount] = _monkeyScript.OtherMonkeyScript.TailScript.TailInputData.inputWorldPos;
										_tailNodes[_tailNodesAmount].z = _tailNodes[_tailNodesAmount - 1].z;
										_tailNodesAmount++;
										UpdateLineRenderer();
										_tailTipScript.renderer.enabled = false;
									}
								}
							}
						} else {
							// When ink runs out, moving input puts the monkey into its damage
							// state.
							if( _tailInputData.Moving ) {
								_monkeyScript.ChangeMotionState( "MONKEY-DAMAGE" );
							}
						}
					}
				}
			}
			yield return new WaitForSeconds( Frequency );
		}
	}

	/// <summary>
	/// Removes the last node. It does nothing while idle or while this tail is the blocked first
	/// monkey of a mix.
	/// </summary>
	private void ReturnTail() {
		if( IsIddle ) {
			return;
		}

		if( BlockFirstMonkeyLineRenderer ) {
			return;
		}

		_lastTailNodeIndex = _tailNodesAmount - 1;

		// Reaching the mix point undoes the mix. For the second monkey, the partner's mix flags
		// are cleared and its collection blocked. Once this tail is down to index 0, both tails
		// may collect again, the pair moves to the front of the mega-chain ids, the mix colour
		// becomes LastMixColorId, and this tail's colour and tip sprite revert to ColorId.
		if( _lastTailNodeIndex <= MixColorNodeIndex ) {
			
			if( MixColorId != -1 ) {
				if( _monkeyScript.OtherMonkeyScript != null && ! FirstMonkeyInColorMix && IsColorMixActive ) {
					_monkeyScript.OtherMonkeyScript.TailScript.FirstMonkeyInColorMix = false;
					_monkeyScript.OtherMonkeyScript.TailScript.BlockFirstMonkeyLineRenderer = false;
					_monkeyScript.OtherMonkeyScript.TailScript.IsColorMixActive = false;
					_monkeyScript.OtherMonkeyScript.TailScript.ItemCollectionBlocked = true;
				}

				if( _lastTailNodeIndex == 0 ) {
					IsColorMixActive = false;
					ItemCollectionBlocked = false;
					if( _monkeyScript.OtherMonkeyScript != null ) {
						_monkeyScript.OtherMonkeyScript.TailScript.ItemCollectionBlocked = false;
						
						MonkeysManager.Instance.PrioritizeMegaChainColorIds(
							_monkeyScript.OtherMonkeyScript.ColorId,
							_monkeyScript.MixColorId
						);

					}

					LastMixColorId = _tailInputData.LastMixColorId = _tailInputData.TailSpeedData.LastMixColorId = MixColorId;

					_monkeyScript.TailLineRenderer.renderer.material.SetColor( "_Color", Colors.Instance.GetMonkeyColors()[ColorId] );

					_tailTipScript.SetTailTipSprite( ColorId );
					MixColorId = -1;
					MonkeysManager.Instance.UpdateHasColorMix();
				}
			}

		}



		// Collects good and neutral items at the tip and moves the tip. It then subtracts the
		// removed segment's 2D length from ActualTailLength, or zeroes it for the last node.
		// Finally it clears the slot and disables the collider at the new last index.
		if( _lastTailNodeIndex >= 0 ) {
			
			CheckTailTipCollisions( ItemTypes.GOODITEMTAG, ItemTypes.BADITEMTAG, ItemTypes.NEUTRALITEMTAG );

			UpdateTailTip();

			if( _tailNodesAmount > 1 ) {
				_dist = Vector2.Distance( (Vector2)_tailNodes[_lastTailNodeIndex - 1], (Vector2)_tailNodes[_lastTailNodeIndex] );
				TailInputData.ActualTailLength -= _dist;
			} else {
				TailInputData.ActualTailLength = 0f;
			}

			_tailNodesAmount--;
			_tailNodes[_tailNodesAmount] = Vector3.zero;
			
			if( UseColliders ) {
				_tailColliders.DisableCollider( _tailNodesAmount - 1 );
			}

		} else {
			// This is another possible case to have a chain
			// This case can happen when the monkey is
			// standing on the player`s item without moving the finger
			if( ! ItemsManager.Instance.HasItemsGrabbed( ColorId ) ) {
				OnTailIddle();
			}

		}

		// Indicators use the mix colour while one is set.
		BestPathMovements.Instance.ReturnIndicators( MixColorId != -1 ? MixColorId : ColorId, ColorId );

		// After a removal, _lastTailNodeIndex equals the new node count, so the line keeps exactly
		// the remaining nodes. For example, 5 nodes give index 4, leaving 4 nodes and 4 vertices.
		if( _lastTailNodeIndex > -1 ){
			_lineRenderer.SetVertexCount( _lastTailNodeIndex );
			RemainingInk = _inkAmount - _lastTailNodeIndex;
		}

	}


	/// <summary>
	/// Runs when retraction finds no nodes and this colour holds no grabbed items. The mega-chain
	/// combo is validated first, while the mix ids are still set. The tail then resets its width,
	/// tip and mix state and unlinks a partner that points back at this monkey. It notifies
	/// MonkeysManager, which drops this colour from the active list, and on a failed level the
	/// whole monkey is reset.
	/// </summary>
	private void OnTailIddle() {

		if( ScoreManager.Instance.ValidateCombo( ComboType.MegaChain, _monkeyScript.ColorId, _monkeyScript.MixColorId ) ) {
			NotificationsManager.Instance.Notify( ComboType.MegaChain, Vector3.zero, 0.7f, 0f, 4f, -37f , false );
		}

		_hideTailZoom = true;
		_lineRenderer.SetWidth( StartWidth, EndWidth );
		_lastCatchPosition = Vector3.zero;
		_lastTailNodeIndex = 0;

		// Set the tailTip to default position
		_tailTipScript.ResetPosition();

		if( _monkeyScript.OtherMonkeyScript && _monkeyScript.OtherMonkeyScript.OtherMonkeyScript == _monkeyScript ) {
			_monkeyScript.OtherMonkeyScript.MixColorId = _monkeyScript.OtherMonkeyScript.LastMixColorId = -1;
			_monkeyScript.OtherMonkeyScript = null;
		}

		_tailInputData.SetAsIddle();
		MixColorNodeIndex = -1;
		ItemCollectionBlocked = false;
		BadItemCollected = false;
		IsIddle = true;

		MonkeysManager.Instance.NotifyMonkeyIsIddle( ColorId );
		BestPathMovements.Instance.ReturnIndicators( LastMixColorId != -1 ? LastMixColorId : ColorId, ColorId );
		
		if( ItemsManager.Instance.LevelFailed ) {
			_monkeyScript.Reset( true, true );	
		}
		
	}
	
	/// <summary>
	/// Passing "none" as goodTag or neutralTag turns that check off. The method sphere-casts from
	/// the second-last node toward the last one, over that segment's 2D length plus
	/// ForwardDetectionLimit, so it needs at least two nodes.
	/// </summary>
	private void CheckTailTipCollisions( string goodTag = "none", string badTag = "none", string neutralTag = "none" ) {

		// if collection is blocked return;
		if( ItemCollectionBlocked || ItemsManager.Instance.LevelFailed ) {
			return;
		}

		if( _lastTailNodeIndex > 0 ) {
			_lickPosition = _tailNodes[_lastTailNodeIndex];
			_adjacentPosition = _tailNodes[_lastTailNodeIndex - 1];
			
			_direction = _lickPosition - _adjacentPosition;
			_direction.Normalize();
			
			_distanceToCast = Vector2.Distance( _lickPosition, _adjacentPosition ) + ForwardDetectionLimit;
			
			_ray = new Ray( _adjacentPosition, _direction );
			_hits = Physics.SphereCastAll( _ray, _castRadius , _distanceToCast, 1 << ItemsLayer );
			
			_i = 0;
			_hitsAmount = _hits.Length;
			
			if( _hitsAmount == 0 )
				return;
			
			while( _i < _hitsAmount ){
				_hit = _hits[_i];
				
				// For a good item, speed is first measured from the previous catch point to here.
				// A live item is then notified, and this point becomes the new catch point.
				if( goodTag != "none" && _hit.collider.CompareTag( ItemTypes.GOODITEMTAG ) ) {
					if( _lastCatchPosition != Vector3.zero ) {
						TailInputData.TailSpeedData.UpdateTailSpeed( _adjacentPosition, _lastCatchPosition );
					}

					AbstractGoodItem goodItem = _hit.collider.gameObject.GetComponent<AbstractGoodItem>();

					if( ! goodItem.Data.IsDead ) {
						goodItem.NotifyCollision( this, false );
						_lastCatchPosition = _adjacentPosition;
					}
				} else if( neutralTag != "none" && _hit.collider.CompareTag( ItemTypes.NEUTRALITEMTAG ) ) {
					AbstractNeutralItem neutralItem = _hit.collider.gameObject.GetComponent<AbstractNeutralItem>();

					if( ! neutralItem.Data.IsDead ) {
						MonkeysManager.Instance.NotifyNeutralItemCollected( ColorId );

						if( neutralItem ) {
							neutralItem.NotifyCollisionWithTail( this );
						}
					}

				}
				_i ++;
			}
			

			// Until a good item is caught in this retraction, only the speed counter advances.
			if( goodTag != "none" && _lastCatchPosition == Vector3.zero ) {
				_tailInputData.TailSpeedData.UpdateCounter();
			}
			
		}
		
	}
	
	/// <summary>
	/// Called after each appended node, and does nothing once a bad item was collected. It writes
	/// only the newest one or two vertices; for example, with _lastTailNodeIndex 3 and 5 nodes it
	/// writes vertices 3 and 4, builds a collider from them, then moves the index to 4.
	/// </summary>
	private void UpdateLineRenderer() {
		if( BadItemCollected ) {
			return;
		}

		_lineRenderer.SetVertexCount( _tailNodesAmount );
		if( _lastTailNodeIndex < _tailNodesAmount ) {
			_lineRenderer.SetPosition( _lastTailNodeIndex, _tailNodes[_lastTailNodeIndex] );
			_colliderNodes[0] = _tailNodes[_lastTailNodeIndex];

			if( _tailNodesAmount - _lastTailNodeIndex == 2 ) {
				_lineRenderer.SetPosition( _lastTailNodeIndex + 1, _tailNodes[_lastTailNodeIndex + 1] );
				_colliderNodes[1] = _tailNodes[_lastTailNodeIndex + 1];
			} else {
				_colliderNodes[1] = Vector3.zero;
			}
			
			if( UseColliders ) {
				_tailColliders.AddColliders( _colliderNodes, _lastTailNodeIndex );
			}

		}
		
		_lastTailNodeIndex = _tailNodesAmount - 1;
		RemainingInk = _inkAmount - _lastTailNodeIndex;
		

		UpdateTailTip();
		
		// Good items are skipped while drawing, because they are collected as the tail retracts.
		CheckTailTipCollisions( "none", ItemTypes.BADITEMTAG, ItemTypes.NEUTRALITEMTAG );

	}

	/// <summary>
	/// While drawing, the tip sits on the last node. While retracting, it sits one node back, and a
	/// tip hidden by bridging is shown again.
	/// </summary>
	private void UpdateTailTip() {
		if( UserIsInteracting ) {
			if( _lastTailNodeIndex > -1 ) {
				_tailTipPosition = _tailNodes[_lastTailNodeIndex];
				_tailTipScript.SetPosition( _tailTipPosition, false );
			}
		} else if( _lastTailNodeIndex > 0 ) {
			if( ! _tailTipScript.renderer.enabled ) {
				_tailTipScript.renderer.enabled = true;
			}
			
			_tailTipPosition = _tailNodes[_lastTailNodeIndex - 1];
			_tailTipScript.SetPosition( _tailTipPosition, true );
		}
	}
	
	/// <summary>
	/// Blocks further collection and, through BadItemCollected, freezes the line and speeds up the
	/// retraction.
	/// </summary>
	public void NotifyBadItemCollected() {
		CancelLineRendererBlocker();
		BadItemCollected = true;
		ItemCollectionBlocked = true;
	}

	public void NotifyNeutralItemCollected() {
	
	}

}
