using UnityEngine;

public class FlockingController : MonoBehaviour {

	public float alignmentWeight;
	public float cohesionWeight;
	public float separationWeight;
	public float monsterToPlayerWeight;

	private float speed = 2;
	private float focusDist = 100;
	private float neighborEnemyDist = 100;

	private Vector3 monsterToPlayer;
	
	private GameObject player;
	private GameObject[] enemies;
	private Vector3[] lastPosition;
	private Vector3[] vel;
	
	private CharacterController controller;
	// Use this for initialization
	void Start () {
		player = GameObject.FindWithTag ("Player");
		enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		// Sized from the enemies present at Start, so later spawns are never tracked.
		lastPosition = new Vector3[enemies.Length];
		vel = new Vector3[enemies.Length];
		controller = GetComponent<CharacterController> ();
	}
	
	// Update is called once per frame
	void Update () {
		
		monsterToPlayer = player.transform.position - transform.position;
		
		float dist = monsterToPlayer.magnitude;
		
		// Beyond focusDist, Idle does nothing, so the monster stands still.
		if (dist <= focusDist) {
			SwarmBehavior();
		}
		else {
			Idle();
		}
		
		// Runs after moving, so alignment reads last frame's per-frame displacement; on the first
		// frame vel equals the whole position, since lastPosition starts at zero.
		for(int i = 0; i < enemies.Length; i++){
			// An enemy destroyed since Start is skipped.
			if (enemies[i] == null) continue;
			vel[i] = enemies[i].transform.position - lastPosition[i];
			lastPosition[i] = enemies[i].transform.position;
		}
	}
	
	// Move toward Player
	void RunTowardPlayer(Vector3 vec){
		// Turning is skipped when the blended vector is 1.5 or shorter; movement still happens.
		if (vec.magnitude > 1.5){
			transform.rotation = Quaternion.LookRotation(vec);
		}
		
		// Normalised, so the monster always moves at 2 units/s whatever the weights; a zero vector
		// moves nothing.
		controller.Move (vec.normalized * speed * Time.deltaTime);
	}
	
	// Idle status
	void Idle(){
		
	}
	
	// Alignment
	Vector3 computeAlignment(){
		
		int count = 0;
		Vector3 result = new Vector3 (0, 0, 0);
		
		for (int i = 0; i < enemies.Length; i ++) {
			
			GameObject enemy = enemies [i];
			Vector3 neighborVec = vel[i];
			
			if (enemy != null && enemy != gameObject && Vector3.Distance (enemy.transform.position, transform.position) < neighborEnemyDist) {
				result += neighborVec;
				count += 1;
			}
		}
		
		if (count == 0) {
			return result;
		}
		
		result /= count;
		
		return result.normalized;
	}
	
	// Cohesion
	Vector3 computeCohesion(){
		int count = 0;
		Vector3 wsc = new Vector3 (0, 0, 0);
		
		for (int i = 0; i < enemies.Length; i ++) {
			
			GameObject neighbor = enemies[i];
			
			// if this is not my self && the distance between this and the neighbor is less than certain distance
			if ((neighbor != null) && (neighbor != gameObject) && (Vector3.Distance(neighbor.transform.position, transform.position) < neighborEnemyDist)) {
				wsc += neighbor.transform.position;
				count += 1;
			}
		}
		
		if (count == 0){
			return wsc;
		}
		
		wsc /= count;
		wsc -= transform.position;
		
		return wsc.normalized;
	}
	
	
	Vector3 computeSeparation(){
		// Exact negation of cohesion, so together the two terms reduce to cohesion times
		// (cohesionWeight - separationWeight).
		return -computeCohesion();
	}
	
	void SwarmBehavior(){
		
		// tracks the average heading of the autonomous agents in a local group.
		Vector3 v1 = computeAlignment ();
		// pushes a boid towards the center of the flock.
		Vector3 v2 = computeCohesion ();
		// prevents agents from running into each other.
		Vector3 v3 = computeSeparation ();
		// attract by player
		Vector3 v4 = monsterToPlayer;


		// v4 is not normalised, so the player pull grows with distance; at 50 units it is 50 times
		// a unit-length term of the same weight.
		Vector3 vec = v1 * alignmentWeight +
					  v2 * cohesionWeight + 
					  v3 * separationWeight +
					  v4 * monsterToPlayerWeight;



		RunTowardPlayer (vec);
	}
}
