/*
 * Keeps a list of the snake enemies it has spawned and runs it every frame. Enemies whose
 * SnakeEnemyController reports DESTROYED drop random resources and are removed. While the list is
 * below MaxNumberOfEnemies and the rate timer has passed, a new Enemy is spawned on the terrain
 * 20–30 units from the spawner. Start must run before Update or Destroy, because it creates the
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SnakeEnemySpawnerController : MonoBehaviour {
    
	private IList<GameObject> enemyList;
	
	public GameObject Enemy;
	public int MaxNumberOfEnemies;
	public int NumberOfDrops;
	public GameObject[] ResourceToDrop;
	public float RateTimer;
	/// <summary>
	/// Time.time after which the next spawn is allowed; Start and each spawn set it to the current
	/// time plus RateTimer.
	/// </summary>
	private float rate;
	
	// Use this for initialization
	void Start () {
		enemyList = new List<GameObject>();
		
		rate = Time.time + RateTimer;
	}
	
	// Update is called once per frame
	void Update () {
		//Destroy enemies if needed
		for (int i=enemyList.Count-1; i>=0; i--) {
			// Every tracked object must carry a SnakeEnemyController, because the result is read
			// without a null check.
			SnakeEnemyController enemyController = (SnakeEnemyController)enemyList[i].GetComponent("SnakeEnemyController");
			
			// The loop walks backwards so that RemoveAt(i) only shifts entries that have already
			// been visited.
			if (enemyController.state == SnakeEnemyController.State.DESTROYED) {
				for (int x=0; x<NumberOfDrops; x++) {
					GameObject terrain = GameObject.Find("Terrain");
					TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
					float yValue = terrainGenerator.getHeight(enemyList[i].transform.position.x, enemyList[i].transform.position.z);
					
					// The integer Random.Range excludes its maximum, so any index can come up; a
					// null slot makes that roll drop nothing. With [A, null], each roll has a 1 in
					// 2 chance of no drop.
					int rnd = Random.Range(0, ResourceToDrop.Length);
					
					if (ResourceToDrop[rnd] != null) {
						GameObject resource = (GameObject)Instantiate(ResourceToDrop[rnd]);
						// Each drop is placed one unit above the terrain height under the enemy.
						resource.transform.position = new Vector3(enemyList[i].transform.position.x, yValue + 1, enemyList[i].transform.position.z);
					}
				}
				
				Destroy(enemyList[i]);
				enemyList.RemoveAt(i);
			}
		}
		
		
		//Create new enemies if needed
		if (enemyList.Count < MaxNumberOfEnemies && Time.time > rate) {
			// Picks a point on a ring around the spawner. Sin feeds x and Cos feeds z, so distance
			// 25 with theta π/2 gives x + 25 and z + 0.
			float distance = Random.Range(20f, 30f);
			float theta = Random.Range(0f, 2 * Mathf.PI);
			
			float x = transform.position.x + distance * Mathf.Sin(theta);
			float z = transform.position.z + distance * Mathf.Cos(theta);
			
			GameObject terrain = GameObject.Find("Terrain");
			TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
			float y = terrainGenerator.getHeight(x, z);
			
			GameObject enemy = (GameObject)Instantiate(Enemy);
			enemy.transform.position = new Vector3(x, y, z);
			enemyList.Add(enemy);
			
			// With RateTimer 5, at most one enemy spawns every 5 seconds while below the cap.
			rate = Time.time + RateTimer;
		}
	}
	
	/// <summary>
	/// Clears every tracked enemy whatever its state, with the same drops as Update, and also
	/// destroys the controller's Sphere object.
	/// </summary>
	public void Destroy() {
		//Destroy enemies if needed
		for (int i=enemyList.Count-1; i>=0; i--) {
			
			for (int x=0; x<NumberOfDrops; x++) {
				GameObject terrain = GameObject.Find("Terrain");
				TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
				float yValue = terrainGenerator.getHeight(enemyList[i].transform.position.x, enemyList[i].transform.position.z);
				
				int rnd = Random.Range(0, ResourceToDrop.Length);
				
				if (ResourceToDrop[rnd] != null) {
					GameObject resource = (GameObject)Instantiate(ResourceToDrop[rnd]);
					resource.transform.position = new Vector3(enemyList[i].transform.position.x, yValue + 1, enemyList[i].transform.position.z);
				}
			}
			
			SnakeEnemyController enemyController = (SnakeEnemyController)enemyList[i].GetComponent("SnakeEnemyController");
			Destroy(enemyController.Sphere);
			Destroy(enemyList[i]);
			enemyList.RemoveAt(i);
		}
	}
}
