using UnityEngine;

/**
* 	Controller for SnakeEnemy
*
*/
public class SnakeEnemyController : MonoBehaviour {
	public enum State {
		SQUIRMING, ATTACKING, DESTROYED
	}
	public enum Target {
		PLAYER, GENERATOR
	}

	private Vector3 goal;
	/// <summary>
	/// This is the absolute time before which the snake deals no more damage. Structures, player
	/// and generator share it, so there is at most one hit every 2 s.
	/// </summary>
	private float elaspedDamageTime; 
	public GameObject Sphere;
	
	public float Health;
	public GameObject PosionSmokeEffect;
	
	public bool DebugMode;
	public State state;
	public Target target;

	/**
	* Base initialization.
	*
	* Applies health and picks a goal 20-50 units away from the player
	* for the snake to go for.
	*/
	public void Start () {
		// Sets the enemy to have default state snake squirming and target player
		target = Target.PLAYER;
		// The state is reset on every spawn. Only SQUIRMING acts in Update.
		state = State.SQUIRMING;
		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		// The snake is held 3 units above the terrain, here and at the start of every Update.
		transform.position = new Vector3(transform.position.x, (y + 3), transform.position.z);

		if (target == Target.PLAYER) {
			// Gets location of player and picks a goal 20-50 units away from player
			GameObject player = GameObject.Find("Player");

			if (player != null) {
				// The goal lies on a ring 20 to 50 units from the player, with sin on x and cos on
				// z. For distance 30 and angle π/2 the goal is 30 units along +x from the player,
				// at terrain height plus 1.
				float distance = UnityEngine.Random.Range(20f, 50f);
				float angle = UnityEngine.Random.Range(0, (2.0f * Mathf.PI));
				
				float rx = player.transform.position.x + distance * Mathf.Sin(angle);
				float rz = player.transform.position.z + distance * Mathf.Cos(angle);
				float h = terrainGenerator.getHeight(rx, rz);
				goal = new Vector3(rx, (h + 1), rz);
				
				if (DebugMode) {
					// Creates a debug sphere for the location that the snake is jumping to
					Sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
					Sphere.transform.position = goal;
					Sphere.renderer.material.color = Color.yellow;
				}
			} else {
				// With no Player, the snake switches to chasing the generator in later Updates.
				this.target = Target.GENERATOR;
			}
		} else if (this.target == Target.GENERATOR) {
			// The generator is found by the name Unity gives an instantiated copy.
			GameObject generator = GameObject.Find("Generator(Clone)");
			goal = new Vector3(generator.transform.position.x, 
				generator.transform.position.y, 
				generator.transform.position.z);
		}

		// A Health of zero counts as not set.
		if (Health == 0) {
			Health = 100;
		}
	}

	/**
	* Base Update.
	*
	* Detects whether the snake is within 20 units away from the player and attack.
	* Detects whether the snake should jump to the previous goal location or randomize a new goal.
	* Moves the snake towards its goal.
	*/
	public void Update () {
		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		// Height is reset every frame, so any vertical part of the last move is overridden here.
		transform.position = new Vector3(transform.position.x, (y + 3), transform.position.z);

		if (state == State.SQUIRMING) {
			Vector3 direction = transform.TransformDirection(Vector3.forward);
			RaycastHit hitstructure;
			// A "Structure" within 10 units straight ahead takes priority over chasing either
			// target.
			if (Physics.Raycast(transform.position, direction, out hitstructure, 10) 
						&& hitstructure.transform.tag.Equals("Structure")) {
				// if you are ramming into a structure, do damage to structure
				if (Time.time > elaspedDamageTime) {
					GameObject posion = (GameObject) Instantiate(PosionSmokeEffect);
					posion.transform.position = new Vector3(hitstructure.transform.position.x, 
						hitstructure.transform.position.y + 4, 
						hitstructure.transform.position.z);
					Destroy(posion, 1);
					hitstructure.transform.gameObject.SendMessage("ApplyDamage", 1.0f);
					elaspedDamageTime = Time.time + 2;
				}
			} else if (target == Target.PLAYER) {
				GameObject player = GameObject.Find("Player");
				
				if (player != null) {
					Vector3 playerpos = player.transform.position;
					// The player zone is a square 20 units each way in x and z. Inside it the
					// snake stops moving and only turns.
					if (Mathf.Abs(transform.position.x - playerpos.x) < 20 
								&& Mathf.Abs(transform.position.z - playerpos.z) < 20) {
						if (Time.time > elaspedDamageTime) {
							GameObject posion = (GameObject) Instantiate(PosionSmokeEffect);
							posion.transform.position = new Vector3(playerpos.x, playerpos.y + 2, playerpos.z);
							Destroy(posion, 1);

							player.SendMessage("ApplyDamage", 1.0f);
							elaspedDamageTime = Time.time + 2;		
						}
						
						Vector3 newDir = playerpos - transform.position;
						// Slerp clamps t to 1, so once Time.time passes 0.01 this turns straight
						// to face the player.
						transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newDir.normalized), Time.time * 100);
					} else if (Mathf.Abs(transform.position.x - goal.x) < 5 
								&& Mathf.Abs(transform.position.z - goal.z) < 5) {
						float distance = UnityEngine.Random.Range(20f, 50f);
						float angle = UnityEngine.Random.Range(0, (2.0f * Mathf.PI));
						
						float rx = player.transform.position.x + distance * Mathf.Sin(angle);
						float rz = player.transform.position.z + distance * Mathf.Cos(angle);
						float h = terrainGenerator.getHeight(rx, rz);
						goal = new Vector3(rx, (h + 1), rz);
						
						if (DebugMode) {
							// Deletes previous sphere
							Destroy(Sphere);
							// Creates a debug sphere for the location that the snake is jumping to
							Sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
							Sphere.transform.position = goal;
							Sphere.renderer.material.color = Color.yellow;
						}
					} else {
						Vector3 newDir = goal - transform.position;
						// The turn fraction grows with game time. At 50 s it turns half way each
						// frame, and from 100 s on it faces the goal at once.
						transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newDir.normalized), Time.time * 0.01f);
						// The step is 0.2 units per frame with no deltaTime scaling, for example
						// 12 units per second at 60 fps.
						transform.Translate(Vector3.forward * 0.2f, Space.Self);
					}
				} else {
					this.target = Target.GENERATOR;
				}
			} else if (this.target == Target.GENERATOR) {
				GameObject generator = GameObject.Find("Generator(Clone)");
				Vector3 generatorposition = generator.transform.position;
				Debug.Log(generatorposition);
				// The generator zone is 10 units each way in x and z. Inside it the snake stops
				// and deals 10 damage per hit.
				if (Mathf.Abs(transform.position.x - generatorposition.x) < 10) {
					if (Mathf.Abs(transform.position.z - generatorposition.z) < 10) {
						if (Time.time > elaspedDamageTime) {
							GameObject posion = (GameObject) Instantiate(PosionSmokeEffect);
							posion.transform.position = new Vector3(generatorposition.x, 
								generatorposition.y + 2, 
								generatorposition.z);
							Destroy(posion, 1);

							generator.SendMessage("ApplyDamage", 10.0f);
							elaspedDamageTime = Time.time + 2;		
						}
					} else {
						Vector3 newDir = generatorposition - transform.position;
						transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newDir.normalized), Time.time * 0.01f);
						transform.Translate(Vector3.forward * 0.2f, Space.Self);
					}
				} else {
					Vector3 newDir = generatorposition - transform.position;
					transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newDir.normalized), Time.time * 0.01f);
					transform.Translate(Vector3.forward * 0.2f, Space.Self);
				}
			}
		}
	}

	/**
	* 
	* Applies damage to the snake's health.
	*
	*/
	public void ApplyDamage(float damage) {
		this.Health = this.Health - damage;
		if (this.Health <= 0) {
			// DESTROYED stops all behaviour in Update, but the game object itself is not removed
			// here.
			state = State.DESTROYED;
			if (DebugMode) {
				Destroy(Sphere);
			}
		}
	}
}
