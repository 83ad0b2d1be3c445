/*
 * Drives a suicide enemy as a per-frame state machine that steers toward a Goal. Start snaps it to
 * terrain + 4 and picks a state. LAYING_MINES 1 time in 5; otherwise ATTACKING_PLAYER or
 * ATTACKING_GENERATOR at even odds, 2 in 5 each. Getting within goalRange of the target, or seeing
 * a Structure-tagged object dead ahead, sets EXPLODING. A bullet trigger or Health reaching zero
 * sets DESTORYED. A spawner reads those two states and removes the object.
 */
using UnityEngine;

public class SuicideEngineerController : MonoBehaviour {
    
	//Mine reference
	public GameObject Mine;
	public float Health;
	
	//Debug
	public bool DebugMode;
	
	/// <summary>
	/// EXPLODING and DESTORYED are only set here; acting on them is left to whoever reads state.
	/// </summary>
	public enum State {ATTACKING_PLAYER, ATTACKING_GENERATOR, LAYING_MINES, EXPLODING, IDLE, DESTORYED}
	
	public State state;
	/// <summary>
	/// Vector3.zero in LAYING_MINES means no mine target has been picked yet.
	/// </summary>
	public Vector3 Goal;
	
	private GameObject sphere;
	
	/// <summary>
	/// Multiplied by Time.time to form the Slerp factor, so turning gets sharper as play time
	/// grows.
	/// </summary>
	private float rotationSpeed = 0.1f;
	public float movementSpeed = 1.2f;
	/// <summary>
	/// Compared against the x and z gaps separately, so the reach is a square of half-width 4, not
	/// a circle.
	/// </summary>
	private float goalRange = 4.0f;
	
	private int numberOfAvailableMines = 3;
	
	public bool IsDestroyed;
	
	// Use this for initialization
	public void Start () {
		//Explicitly set because Unity keeps losing its value
		IsDestroyed = false;
		
		//Enemy running animation
		animation.wrapMode = WrapMode.Loop;
		animation.Stop();
		
		state = State.ATTACKING_GENERATOR;
		
		if (Health == 0.0f) {
			// An unset Health of 0 defaults to 100.
			Health = 100.0f;
		}
		
		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float yValue = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		transform.position = new Vector3(transform.position.x, yValue + 4, transform.position.z);
		
		int rnd = Random.Range(0, 5);
		
		if (rnd == 0) {
			state = State.LAYING_MINES;
		}
		else {
			rnd = Random.Range(0, 2);
			if (rnd == 0) {
				state = State.ATTACKING_PLAYER;
			}
			else {
				state = State.ATTACKING_GENERATOR;
			}
		}
	}
	
	// Update is called once per frame
	public void Update () {
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
		RaycastHit hit;
		// The forward ray reaches 3 units. A Structure hit takes priority over every state, and
		// because the branches are exclusive the enemy does not move that frame.
		if (Physics.Raycast(transform.position, fwd, out hit, 3.0f) 
				&& hit.transform.tag.Equals("Structure")) {
			state = State.EXPLODING;
		}
		else if (state == State.IDLE) {
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			// IDLE freezes all rotation and plays idle; no movement happens.
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			animation.CrossFade("idle");
			return;
		}
		else if (state == State.ATTACKING_PLAYER) {
			//Get the player
			GameObject player = GameObject.Find("Player");
			
			//No player? no point in this
			if (player != null) {
				//Get the player's location
				Goal = player.transform.position;
				
				//Determine if we can exploade
				if (Mathf.Abs(transform.position.x - Goal.x) < goalRange) {
					if (Mathf.Abs(transform.position.z - Goal.z) < goalRange) {
						// Both axes must be within range: gaps of 3 on x and 3.9 on z trigger it,
						// a gap of 4 does not. Movement still happens this frame.
						state = State.EXPLODING;
					}
				}
				
				//Move towards the player
				rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
				Vector3 relativePos = Goal - this.transform.position;
				// Slerp clamps its factor to 1, so from Time.time 10 onward (10 × 0.1) the enemy
				// turns fully to face the goal each frame.
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(relativePos.normalized), Time.time * this.rotationSpeed);
				// Moves movementSpeed per frame in local forward, not scaled by frame time: 1.2 ×
				// 60 = 72 units a second at 60 frames a second.
				transform.Translate(Vector3.forward * movementSpeed, Space.Self);
				
				//Enemy running animation
				animation.CrossFade("run");
				return;
			}
			else {
				state = State.ATTACKING_GENERATOR;
			}
		}
		else if (state == State.ATTACKING_GENERATOR) {
			//Get the generator
			GameObject generator = GameObject.Find("Generator(Clone)");
			
			//Get the generator's location
			Goal = generator.transform.position;
			
			//Determine if we can exploade
			if (Mathf.Abs(transform.position.x - Goal.x) < goalRange) {
				if (Mathf.Abs(transform.position.z - Goal.z) < goalRange) {
					state = State.EXPLODING;
				}
			}
			
			//Move towards the generator
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			Vector3 relativePos = Goal - this.transform.position;
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(relativePos.normalized), Time.time * this.rotationSpeed);
			transform.Translate(Vector3.forward * movementSpeed, Space.Self);
			
			//Enemy running animation
			animation.CrossFade("run");
			return;
		}
		else if (state == State.LAYING_MINES) {
			// A new target lies 20–50 units from the player, one unit above the terrain. The frame
			// that picks it does not move.
			if (Goal == Vector3.zero) {
				GameObject player = GameObject.Find("Player");
				
				if (player != null) {
					float distance = Random.Range(20f, 50f);
					float theta = Random.Range(0f, 2 * Mathf.PI);
					
					float x = player.transform.position.x + distance * Mathf.Sin(theta);
					float z = player.transform.position.z + distance * Mathf.Cos(theta);
					
					GameObject terrain = GameObject.Find("Terrain");
					TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
					float y = terrainGenerator.getHeight(x, z);
					
					Goal = new Vector3(x, y + 1, z);
				}
				else {
					state = State.ATTACKING_GENERATOR;
				}
			}
			else {
				//Determine if we can lay a mine
				if (Mathf.Abs(transform.position.x - Goal.x) < goalRange) {
					if (Mathf.Abs(transform.position.z - Goal.z) < goalRange) {
						// The mine is placed 2 units toward negative world z, not behind the
						// enemy's facing.
						Instantiate(Mine, new Vector3(transform.position.x, transform.position.y, transform.position.z - 2f), Quaternion.identity);
						
						
						// After a mine, with a player in the scene, there is a 1 in 5 chance of a new
						// target 20 to 100 units from the player. Otherwise the enemy switches to an
						// attack state at even odds.
						int rnd = Random.Range(0, 5);
						if(rnd == 0 && GameObject.Find("Player") != null) {
							//Get the player
							GameObject player = GameObject.Find("Player");
							
							float distance = Random.Range(20f, 100f);
							float theta = Random.Range(0f, 2 * Mathf.PI);
							
							float x = player.transform.position.x + distance * Mathf.Sin(theta);
							float z = player.transform.position.z + distance * Mathf.Cos(theta);
							
							GameObject terrain = GameObject.Find("Terrain");
							TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
							float y = terrainGenerator.getHeight(x, z);
								
							Goal = new Vector3(x, y + 1, z);
						}
						else {
							rnd = Random.Range(0, 2);
							if (rnd == 0) {
								state = State.ATTACKING_PLAYER;
							}
							else {
								state = State.ATTACKING_GENERATOR;
							}
						}
						
						// Returning here skips movement on the frame a mine is laid.
						return;
					}
				}
				
				rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
				Vector3 relativePos = Goal - this.transform.position;
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(relativePos.normalized), Time.time * this.rotationSpeed);
				transform.Translate(Vector3.forward * movementSpeed, Space.Self);
				
				//Enemy running animation
				animation.CrossFade("run");
				return;
			}
		}
		else {
			// EXPLODING and DESTORYED fall through to here, so the enemy keeps chasing its last
			// Goal until something removes it.
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			Vector3 relativePos = Goal - this.transform.position;
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(relativePos.normalized), Time.time * this.rotationSpeed);
			transform.Translate(Vector3.forward * movementSpeed, Space.Self);
			
			//Enemy running animation
			animation.CrossFade("run");
			return;
		}
	}
	
	public void OnTriggerEnter (Collider collider) {
		// A bullet trigger destroys the enemy regardless of remaining Health.
		if (collider.tag == "Bullet") {
			state = State.DESTORYED;
			return;
		}
	}	
	
	public void OnCollisionEnter(Collision collision) {
		if (collision.collider.tag == "Bullet") {
			return;
		}
	}
	
	/// <summary>
	/// With Health 100 and three hits of 40: 60, then 20, then -20, which sets DESTORYED.
	/// </summary>
	public void ApplyDamage(float damage) {
		Health -= damage;
		
		if (Health <= 0.0f) {
			state = State.DESTORYED;
			return;
		}
	}
}
