/*
 * Spawns suicide engineers around this object and tracks them in a list it checks each frame.
 * DESTORYED enemies drop random resources before removal. EXPLODING enemies are replaced by a
 * short-lived OnSuicideEnemy object at their spot and drop nothing. New enemies appear 20–30 units
 * away at terrain height, while below MaxNumberOfEnemies and after RateTimer seconds. Start
 * creates the list, so it must run before Update or Destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SuicideEnemySpawnerController : MonoBehaviour {
    
	/// <summary>
	/// Holds only spawned instances; entries leave it through Update or Destroy, after their
	/// GameObject is destroyed.
	/// </summary>
	private IList<GameObject> enemyList;
	
	public GameObject Enemy;
	public GameObject OnSuicideEnemy;
	public int MaxNumberOfEnemies;
	public GameObject[] ResourceToDrop;
	public int NumberOfDrops;
	public float RateTimer;
	/// <summary>
	/// Next allowed spawn time, reset to Time.time + RateTimer in Start and after each spawn.
	/// </summary>
	private float rate;
	
	// Use this for initialization
	public void Start () {
		enemyList = new List<GameObject>();
		
		rate = Time.time + RateTimer;
	}
	
	// Update is called once per frame
	public void Update () {
		//Destroy enemies if needed
		for (int i=enemyList.Count-1; i>=0; i--) {
			// Every tracked object must carry a SuicideEngineerController; its state is read
			// without a null check.
			SuicideEngineerController enemyController = (SuicideEngineerController)enemyList[i].GetComponent("SuicideEngineerController");
			
			// DESTORYED is checked before EXPLODING, so an enemy reporting DESTORYED always gets
			// drops.
			if (enemyController.state == SuicideEngineerController.State.DESTORYED) {
				for (int x=0; x<NumberOfDrops; x++) {
					GameObject terrain = GameObject.Find("Terrain");
					TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
					float yValue = terrainGenerator.getHeight(enemyList[i].transform.position.x, enemyList[i].transform.position.z);
					
					// Integer Random.Range excludes its upper bound, so a 3-slot array yields 0, 1
					// or 2. ResourceToDrop needs at least one slot whenever NumberOfDrops is above
					// zero.
					int rnd = Random.Range(0, ResourceToDrop.Length);
					
					if (ResourceToDrop[rnd] != null) {
						GameObject resource = (GameObject)Instantiate(ResourceToDrop[rnd]);
						resource.transform.position = new Vector3(enemyList[i].transform.position.x, yValue + 1, enemyList[i].transform.position.z);
					}
				}
				
				Destroy(enemyList[i]);
				enemyList.RemoveAt(i);
			}
			else if (enemyController.state == SuicideEngineerController.State.EXPLODING) {
				GameObject terrain = GameObject.Find("Terrain");
				TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
				float yValue = terrainGenerator.getHeight(enemyList[i].transform.position.x, enemyList[i].transform.position.z);					
				
				// The OnSuicideEnemy object is placed one unit above the terrain under the
				// engineer and destroyed by Unity after 1.2 seconds.
				GameObject enemy = (GameObject)Instantiate(OnSuicideEnemy);
				enemy.transform.position = new Vector3(enemyList[i].transform.position.x, yValue + 1, enemyList[i].transform.position.z);
				Destroy(enemy, 1.2f);
				Destroy(enemyList[i]);
				enemyList.RemoveAt(i);
			}
		}
		
		
		//Create new enemies if needed
		if (enemyList.Count < MaxNumberOfEnemies && Time.time > rate) {
			// Ring placement around the spawner: distance 20 with theta 0 gives x + 0 and z + 20,
			// since Sin drives x and Cos drives z.
			float distance = Random.Range(20f, 30f);
			float theta = Random.Range(0f, 2 * Mathf.PI);
			
			float x = transform.position.x + distance * Mathf.Sin(theta);
			float z = transform.position.z + distance * Mathf.Cos(theta);
			
			GameObject terrain = GameObject.Find("Terrain");
			TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
			float y = terrainGenerator.getHeight(x, z);
			
			GameObject enemy = (GameObject)Instantiate(Enemy);
			// The enemy is placed at raw terrain height; SuicideEngineerController.Start lifts it
			// to terrain + 4.
			enemy.transform.position = new Vector3(x, y, z);
			enemyList.Add(enemy);
			
			// Spawning at most once per RateTimer seconds, e.g. every 3 seconds with RateTimer 3.
			rate = Time.time + RateTimer;
		}
	}
	
	/// <summary>
	/// Removes all tracked enemies regardless of state, giving each the same random drops as the
	/// DESTORYED path in Update.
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
			
			Destroy(enemyList[i]);
			enemyList.RemoveAt(i);
		}
	}
}
