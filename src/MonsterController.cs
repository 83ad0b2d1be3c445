using UnityEngine;

public class MonsterController : MonoBehaviour {

	private float speed = 2;
	private float focusDist = 10;
	private float neighborEnemyDist = 10;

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
		lastPosition = new Vector3[enemies.Length];
		vel = new Vector3[enemies.Length];
		controller = GetComponent<CharacterController> ();
	}
	
	// Update is called once per frame
	void Update () {
		
		monsterToPlayer = player.transform.position - transform.position;
		
		float dist = monsterToPlayer.magnitude;
		
		// Only within 10 units does the monster move; outside it stays put.
		if (dist <= focusDist) {
			SwarmBehavior();
		}
		else {
			Idle();
		}
		
		// Velocities are per-frame displacements taken after moving, so alignment uses last
		// frame's values.
		for(int i = 0; i < enemies.Length; i++){
			// An enemy destroyed since Start is skipped.
			if (enemies[i] == null) continue;
			vel[i] = enemies[i].transform.position - lastPosition[i];
			lastPosition[i] = enemies[i].transform.position;
		}
	}
	
	// Move toward Player
	void RunTowardPlayer(Vector3 vec){
		// Normalised, so speed is fixed at 2 units/s; the monster is never rotated here.
		controller.Move (vec.normalized * speed * Time.deltaTime);
	}
	
	// Idle status
	void Idle(){
		
	}
	
	// Alignment
	Vector3 computeAlignment(){
		
		int count = 0;
		Vector3 result = Vector3.zero;
		
		for (int i = 0; i < enemies.Length; i ++) {
			
			GameObject neighbor = enemies [i];
			Vector3 neighborVec = vel[i];
			
			if (neighbor != null && neighbor != gameObject && Vector3.Distance (neighbor.transform.position, transform.position) < neighborEnemyDist) {
				result += neighborVec;
				count += 1;
			}
		}
		
		// With no neighbour within 10 units, alignment stays zero.
		if (count == 0) {
			return result;
		}
		
		result /= count;
		
		return result.normalized;
	}
	
	// Cohesion
	Vector3 computeCohesion(){
		int count = 0;
		Vector3 wsc = Vector3.zero;
		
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
		
		float w1 = 0.2f;
		float w2 = 0.0f;
		float w3 = 1.0f;
		float w4 = 1.0f;
		
		// With w2 at 0 and separation the negation of cohesion, the net neighbour push is away
		// from the local centre with weight 1; the player term is unnormalised and grows with
		// distance.
		Vector3 vec = v1 * w1 +
			v2 * w2 + 
				v3 * w3 +
				v4 * w4;
		
		RunTowardPlayer (vec);
	}
}
