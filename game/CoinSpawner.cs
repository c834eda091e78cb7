/*
 * Places coins, power-ups, elements and packs along the owning segment's spline, and draws the
 * same placements as gizmos in the editor. SpawnCoinsAndBonuses decides what to place from the
 * game mode and CoinManager's spawn checks. Every placement ends in GetShapeFollowPosition, which
 * turns a distance along the spline, a lane and a height into a world position. It does this by
 * moving the single shared CoinManager.shapeFollow follower, so placements are computed one after
 * another. The gizmo methods repeat the same line and jump math through DrawGizmoSingle, drawing
 * spheres instead of creating objects.
 */
using UnityEngine;
using System;
[AddComponentMenu("Norreno Studios/Coins And Bonuses/Coin Spawner")]
[ExecuteInEditMode]
public class CoinSpawner : MonoBehaviour
{
    /// <summary>
    /// Single-player layouts. One is chosen at random per spawn, and patternDrawInEditor picks
    /// which one the editor previews.
    /// </summary>
    public CoinPattern[] coinPatterns;
    /// <summary>
    /// Single-player bonus positions; one entry is chosen at random per spawn.
    /// </summary>
    public PowerUpPlacer[] powerUpPlacers;
	/// <summary>
	/// Multiplayer placements. Every entry here and in packPlacers is spawned, rather than a random
	/// one.
	/// </summary>
	public ElementPlacer[] elementPlacers;
	public PackPlacer[] packPlacers;
    /// <summary>
    /// Cached in Awake. Every spawn reads its spline, and coins and bonuses are put on its despawn
    /// list.
    /// </summary>
    private Segment _segment;
	/// <summary>
	/// Index of the previewed pattern. OnDrawGizmosSelected clamps it into range, so 7 with 3
	/// patterns becomes 2.
	/// </summary>
	public int patternDrawInEditor;

	private void Awake () {
		_segment = GetComponent<Segment>();
	}

	/// <summary>
	/// Forks carry one spline per lane, so the lane picks splines[laneToFollow], falling back to
	/// the segment's own spline when that entry is null. Other segments ignore the lane. For a
	/// fork, laneToFollow must be a valid index into splines.
	/// </summary>
	private MegaShape GetCorrectSpline(int laneToFollow = 0) {
		if (_segment is Fork) {
			Fork forkSegment = _segment as Fork;
			if (forkSegment.splines[laneToFollow] != null) {
				return forkSegment.splines[laneToFollow];
			} else {
				return _segment.spline;
			}
		} else {
			return _segment.spline;
		}
	}

    public void SpawnCoinsAndBonuses()
    {
        // Multiplayer places every element and pack placer when CoinManager allows elements.
        // Single player places at most one random coin pattern and one random power-up, each gated
        // by its own CoinManager check.
        if (ActiveDirector.is_multi) {
			if (CoinManager.instance.ShouldSpawnElements ()) {
				foreach(ElementPlacer elp in elementPlacers) {
					SpawnSingleElement(elp);
				}
				foreach(PackPlacer pkp in packPlacers) {
					SpawnSinglePack(pkp);
				}
			}
        } else {
	        if (CoinManager.instance.ShouldSpawnCoin () && coinPatterns.Length > 0) 
	        {
	            // Integer Random.Range excludes the upper bound, so the index is 0..Length-1. The
	            // Length > 0 check keeps it off an empty array.
	            SpawnPattern(coinPatterns[UnityEngine.Random.Range(0, coinPatterns.Length)]);
	        }

	        if (CoinManager.instance.ShouldSpawnBonus () && powerUpPlacers.Length > 0) 
	        {
	            int i = UnityEngine.Random.Range(0, powerUpPlacers.Length);
	            float height = powerUpPlacers[i].height;
	            // With forceMaxBonusHeight set, heights are capped at maxBonusHeight: 5 with a
	            // maximum of 3 becomes 3, while lower heights pass through.
	            if (CoinManager.instance.forceMaxBonusHeight) {
	                height = Mathf.Clamp(height, -100f, CoinManager.instance.maxBonusHeight);
	            }
	            SpawnSingleBonus(
	                powerUpPlacers[i].dist,
	                height,
	                powerUpPlacers[i].lane
	            );
	        }
        }
    }

    /// <summary>
    /// Each line of the pattern is placed on its own, as a parabolic arc or a flat row depending on
    /// jumpLine.
    /// </summary>
    private void SpawnPattern(CoinPattern pattern)
    {
        for (int i = 0; i < pattern.coinLines.Length; i++) 
        {
            if (pattern.coinLines[i].jumpLine) 
            {
                SpawnJump(pattern.coinLines[i]);
            } else {
                SpawnLine(pattern.coinLines[i]);
            }
        }
    }

    /// <summary>
    /// Returns without placing anything until a main character controller exists, since the arc
    /// depends on its current speed and jump speed.
    /// </summary>
    private void SpawnJump(CoinLine coinLine) {
        GameDirector gd = GameDirector.instance;
        if(gd.mainCharacterController == null) {
            return;
        }
        float g = gd.megaMovePlayer.gravity;
        float jumpSpeed = gd.mainCharacterController.jumpSpeed;
        float moveSpeed = gd.mainCharacterController.speed;
        float maxSpeed = Mathf.Sqrt(moveSpeed*moveSpeed + jumpSpeed*jumpSpeed);
        float slope = jumpSpeed / moveSpeed;
        float jumpAngle = Mathf.Atan(slope);
        float height = 0;
        float start;
        float end;
        // A reversed range is swapped, so start is always the lower distance and the loop runs
        // forward.
        if(coinLine.start <= coinLine.end)
        {
            start   = coinLine.start;
            end     = coinLine.end;
        } else {
            start   = coinLine.end;
            end     = coinLine.start;
        }
        float current = start;
        float cos = Mathf.Cos(jumpAngle);
        float travelledDistance = Mathf.Tan(jumpAngle);

        // Coins go at start, start+coinDistance and so on while below end, so end itself gets no
        // coin: start 0, end 3, spacing 1 gives 0, 1 and 2. coinDistance must be positive or the
        // loop never finishes.
        while (current < end) 
        {
            travelledDistance = current - start;
            // This is the projectile formula h = x·tanθ − g·x²/(2v²cos²θ); since v·cosθ equals
            // moveSpeed, it reduces to x·slope − g·x²/(2·moveSpeed²). Example: moveSpeed 10,
            // jumpSpeed 5 and gravity 20 give slope 0.5 and coefficient 0.1, so x = 2 yields 0.6
            // and x = 5 yields 0.
            height = travelledDistance*slope - travelledDistance*travelledDistance*(g/(2*maxSpeed*maxSpeed*cos*cos));
	        // Past the landing point the parabola goes negative, so those coins sit at the base
	        // coin height.
	        if (height < 0f) {
        	    height = 0f;
        	}
            SpawnSingleCoin(current, CoinManager.instance.coinHeight + height, coinLine.lane, false);
            current += CoinManager.instance.coinDistance;
        }
        
    }

    /// <summary>
    /// Places a flat row at coinHeight, with the same spacing and end rule as SpawnJump. Only the
    /// first coin is flagged for a double update.
    /// </summary>
    private void SpawnLine(CoinLine coinLine) 
    {
        float start;
        float end;
        if(coinLine.start <= coinLine.end)
        {
            start   = coinLine.start;
            end     = coinLine.end;
        } else {
            start   = coinLine.end;
            end     = coinLine.start;
        }
        float current   = start;
        bool doubleUpdate = true;
        while (current < end) 
        {
            SpawnSingleCoin(current, CoinManager.instance.coinHeight, coinLine.lane, doubleUpdate);
            current += CoinManager.instance.coinDistance;
            doubleUpdate = false;
        }
    }

    /// <summary>
    /// Shorthand without the forced double update, used for bonuses, elements and packs.
    /// </summary>
    private Vector3 GetShapeFollowPosition (float dist, float height, int lane) {
    	return GetShapeFollowPosition(dist, height, lane, false);
    }

    /// <summary>
    /// Points the shared follower at the lane's spline, sets its sideways offset from
    /// lanesOffsets[lane] and its distance, runs DoUpdate and reads its transform position. lane
    /// must index lanesOffsets.
    /// </summary>
    private Vector3 GetShapeFollowPosition (float dist, float height, int lane, bool forceDoubleUpdate) {
		bool shapeUpdated = false;
		// The spline is only reassigned when it differs, and only then does a second DoUpdate run.
		if (CoinManager.instance.shapeFollow.Targets[0].shape != GetCorrectSpline(lane)) {
			CoinManager.instance.shapeFollow.Targets[0].shape = GetCorrectSpline(lane);
			shapeUpdated = true;
		}
		// Vector3.left times the offset, so a positive lane offset points along negative x.
		CoinManager.instance.shapeFollow.localOffset = Vector3.left * ActiveDirector.director.world.lanesOffsets[lane];
		CoinManager.instance.shapeFollow.distance = dist;
		CoinManager.instance.shapeFollow.DoUpdate();
		if (shapeUpdated) {
			CoinManager.instance.shapeFollow.DoUpdate();
		}
		Vector3 result = CoinManager.instance.shapeFollow.transform.position;
		// Height is added straight up in world space, not along the spline.
		result += Vector3.up * height;
		return result;
	}

	private void SpawnSingleCoin(float dist, float height, int lane, bool forceDoubleUpdate) 
    {
		GameObject coin = CoinManager.instance.InstantiateCoin(
			GetShapeFollowPosition(dist, height, lane, forceDoubleUpdate),
			Quaternion.identity
		);
        _segment.AddObjectToDespawnObjectList(coin);
    }

    private void SpawnSingleBonus(float dist, float height, int lane) 
    {
		GameObject bonus = CoinManager.instance.InstantiateBonus(
			GetShapeFollowPosition(dist, height, lane),
			Quaternion.identity
		);
        // InstantiateBonus can return null, in which case nothing is registered.
        if (bonus != null)
        {
            _segment.AddObjectToDespawnObjectList (bonus);
        }
    }

    private void SpawnSingleElement(ElementPlacer elp) 
    {
		// Heights of 1 or less become 0.2: 0.5 and 1.0 both give 0.2, while 1.5 is kept. Elements
		// take the spawner's rotation and, like packs, are not put on the segment's despawn list.
		float height = (elp.height > 1f)? elp.height : 0.2f;
		CoinManager.instance.InstantiateElement(
            elp.type,
			GetShapeFollowPosition(elp.dist, height, elp.lane),
			transform.rotation
		);
    }

	private void SpawnSinglePack(PackPlacer pkp) 
	{
		CoinManager.instance.InstantiateRandomPack(
			GetShapeFollowPosition(pkp.dist, pkp.height, pkp.lane),
			Quaternion.identity
		);
	}
    
	private void OnDrawGizmosSelected() 
	{
		// Nothing is previewed without at least one coin pattern, even in multiplayer.
		// CoinManager.multiplayerDrawInEditor chooses between the multiplayer and the
		// single-player placements.
		if (coinPatterns != null && coinPatterns.Length > 0) {
		    if (CoinManager.instance.multiplayerDrawInEditor) {
				foreach (PackPlacer pkp in packPlacers) {
		            DrawGizmoSingle(pkp.dist, pkp.height, pkp.lane, Color.blue);
				}
				foreach (ElementPlacer elp in elementPlacers) {
					Color elpColor;
					// SLOW shows red, FAST green, and any other type, SLOW_MAX included, black.
					switch (elp.type) {
					case Element.Types.SLOW:
						elpColor = Color.red;
						break;
					case Element.Types.FAST:
						elpColor = Color.green;
						break;
					default:
						elpColor = Color.black;
						break;
					}
		            DrawGizmoSingle(elp.dist, elp.height, elp.lane, elpColor);
				}
			} else {
				// Clamp writes back into the serialized field, so an out-of-range index is
				// corrected in the inspector.
				patternDrawInEditor = Mathf.Clamp(patternDrawInEditor, 0, coinPatterns.Length -1);
				DrawGizmoCoins ();
		        foreach (PowerUpPlacer pup in powerUpPlacers) {
		            DrawGizmoSingle(pup.dist, pup.height, pup.lane, Color.magenta);
		        }
			}
		}
	}

	public void DrawGizmoCoins() 
	{
		if (patternDrawInEditor >= 0 && patternDrawInEditor < coinPatterns.Length) {
        	DrawGizmoPattern(coinPatterns[patternDrawInEditor]);
        }
	}

    private void DrawGizmoPattern(CoinPattern pattern)
    {
        for (int i = 0; i < pattern.coinLines.Length; i++) 
        {
            if (pattern.coinLines[i].jumpLine) 
            {
                DrawGizmoJump(pattern.coinLines[i]);
            } else {
                DrawGizmoLine(pattern.coinLines[i]);
            }
        }
    }

    /// <summary>
    /// Same arc as SpawnJump, but it fetches components from mainCharacter and uses startSpeed
    /// instead of the current speed, so the preview shows the arc at starting speed.
    /// </summary>
    private void DrawGizmoJump(CoinLine coinLine)
    {
        GameDirector gd = GameDirector.instance;
        MainCharacterController cController = gd.mainCharacter.GetComponent<MainCharacterController> ();
        MegaMovePlayer mmPlayer = gd.mainCharacter.GetComponent<MegaMovePlayer> ();
        float g = mmPlayer.gravity;
        float jumpSpeed = cController.jumpSpeed;
        float moveSpeed = cController.startSpeed;
        float maxSpeed = Mathf.Sqrt(moveSpeed*moveSpeed + jumpSpeed*jumpSpeed);
        float slope = jumpSpeed / moveSpeed;
        float jumpAngle = Mathf.Atan(slope);
        float height = 0;
        float start;
        float end;
        if(coinLine.start <= coinLine.end)
        {
            start   = coinLine.start;
            end     = coinLine.end;
        } else {
            start   = coinLine.end;
            end     = coinLine.start;
        }
        float current = start;
        float cos = Mathf.Cos(jumpAngle);
        float travelledDistance = Mathf.Tan(jumpAngle);

        while (current < end) 
        {
            travelledDistance = current - start;
            height = travelledDistance*slope - travelledDistance*travelledDistance*(g/(2*maxSpeed*maxSpeed*cos*cos));
            if (height < 0f) {
                height = 0f;
            }
            DrawGizmoSingle(current, CoinManager.instance.coinHeight + height, coinLine.lane, Color.yellow);
            current += CoinManager.instance.coinDistance;
        }
        
    }

    private void DrawGizmoLine(CoinLine coinLine) 
    {
        float start;
        float end;
        if(coinLine.start <= coinLine.end)
        {
            start   = coinLine.start;
            end     = coinLine.end;
        } else {
            start   = coinLine.end;
            end     = coinLine.start;
        }
        float current   = start;
        bool doubleUpdate = true;
        while (current < end) 
        {
            DrawGizmoSingle(current, CoinManager.instance.coinHeight, coinLine.lane, Color.yellow, doubleUpdate);
            current += CoinManager.instance.coinDistance;
            doubleUpdate = false;
        }
    }

    private void DrawGizmoSingle(float dist, float height, int lane, Color color) 
    {
    	DrawGizmoSingle(dist, height, lane, color, false);
    }

    /// <summary>
    /// Lanes outside lanesOffsets draw nothing. A missing spline falls back to a child named
    /// "spline", and positions come from the MegaShapeFollow on CoinManager's own object. DoUpdate
    /// runs twice when the shape was swapped or, as for a row's first coin, when forced.
    /// </summary>
    private void DrawGizmoSingle(float dist, float height, int lane, Color color, bool forceDoubleUpdate) 
    {
    	int lanes = ActiveDirector.multi.world.lanesOffsets.Length;
    	if(lane>=0 && lane < lanes) {
				MegaShape spline = GetCorrectSpline(lane);
			    if (spline == null) {
					spline = transform.FindChild("spline").GetComponent<MegaShape>();
				}
			    MegaShapeFollow follow = CoinManager.instance.gameObject.GetComponent<MegaShapeFollow>();
			    bool shapeUpdated = false;
				if (follow.Targets[0].shape != spline) {
						follow.Targets[0].shape = spline;
						shapeUpdated = true;
			    }
				follow.localOffset = Vector3.left * ActiveDirector.multi.world.lanesOffsets[lane];
				follow.distance = dist;
				follow.DoUpdate();
				if (shapeUpdated || forceDoubleUpdate) {
					follow.DoUpdate();
				}
				Vector3 coinPos = follow.transform.position;
				coinPos += Vector3.up * height;
			    Gizmos.color = color;
			    // Each placement shows as a sphere of radius 0.5.
			    Gizmos.DrawSphere(coinPos, 0.5f);
        }
    }
}
