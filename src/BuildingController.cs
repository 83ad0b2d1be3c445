/*
 * Each frame, gathers every object tagged "Enemy", picks the one nearest to this building and
 * strictly inside attackingRange, and turns the first child to face it on the horizontal plane.
 * With no enemy in range, the child keeps its last heading. Start sets attackingRange to 100,
 * replacing any value set in the Inspector.
 */
using UnityEngine;

public class BuildingController : MonoBehaviour {

	GameObject[] enemies;
	public float attackingRange;

	void Start () {
		enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		attackingRange = 100f;
	}
	
	// Update is called once per frame
	void Update () {
		// The search is repeated every frame, so enemies that appeared after Start are included.
		enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		Vector3 dirEnemy = findClosestEnemyDirection ();
		// Dropping y makes the child only turn left or right, never tilt.
		Vector3 towardEnemy = new Vector3 (dirEnemy.x, 0, dirEnemy.z);
		
		if (dirEnemy != Vector3.zero)
			transform.GetChild (0).transform.forward = towardEnemy.normalized;
		else {
		}
	}

	private Vector3 findClosestEnemyDirection(){
		Vector3 result = Vector3.zero;
		// Starting the search at the range means only closer enemies qualify. For example, with a
		// range of 100, an enemy at 100 is ignored and one at 99 is picked.
		float minDist = attackingRange;
		int minIndex = -1;
		for (int i =0; i<enemies.Length; i++) {
			float dist = Vector3.Distance(enemies[i].transform.position, transform.position);
			if(dist < minDist){
				minDist = dist;
				minIndex = i;
			}
		}
		// A minIndex of -1 means nothing was in range. The zero vector returned then is what
		// Update treats as having no target.
		if (minIndex != -1) {
			result = enemies [minIndex].transform.position - transform.position;
		}
		return result;
	}
	private Vector3 findHighestAttackEnemyDirection(){
		Vector3 result = Vector3.zero;
		return result;
	}
	private Vector3 findLowestHpEnemyDirection(){
		Vector3 result = Vector3.zero;
		return result;
	}
}
