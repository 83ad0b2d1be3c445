/*
 * Spawns whales around the spawner's position and keeps the ones it made in a list. Each Update
 * first walks the list. A whale whose controller reports DESTROYED drops NumberOfDrops random
 * resources one unit above the ground under it, and is then destroyed and forgotten. After that,
 * Update spawns at most one new whale, if fewer than MaxNumberOfEnemies are alive and the timer
 * has run out. The parameterless Destroy does the same drops and removal for every tracked whale,
 * whatever its state, and also destroys each whale's Sphere. Start must run first, because it
 * creates the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WhaleEnemySpawnerController : MonoBehaviour
{
    IList <GameObject> enemyList;	
    public GameObject Enemy;
    public int MaxNumberOfEnemies;
    public GameObject[] ResourceToDrop;
    public float RateTimer;
    public int NumberOfDrops;
    /// <summary>
    /// The earliest time of the next spawn, set RateTimer ahead at Start and after each spawn.
    /// </summary>
    private float rate;

    public void Start(){
        enemyList = new List<GameObject>();
        rate = Time.time + RateTimer;	
    }
	
    public void Update(){
        // The loop walks backwards, so RemoveAt does not shift a whale that has yet to be checked.
        for (int i = enemyList.Count-1; i >=0; i--) {
            // Every tracked object must carry a WhaleEnemyController.
            WhaleEnemyController script= (WhaleEnemyController)enemyList[i].GetComponent("WhaleEnemyController");
            if(script.state == WhaleEnemyController.State.DESTROYED){				
                for(int j = 0; j <NumberOfDrops; j++) {
                    GameObject terrain = GameObject.Find("Terrain");
                    TerrainGenerator script2 = (TerrainGenerator) terrain.GetComponent("TerrainGenerator"); 
                    float height = script2.getHeight(enemyList[i].transform.position.x,enemyList[i].transform.position.z);
                    // The int Range excludes its maximum, so the index runs from 0 to Length - 1;
                    // a null entry drops nothing.
                    int index = Random.Range(0,ResourceToDrop.Length);
                    if(ResourceToDrop[index] != null){
                        GameObject resource = (GameObject)Instantiate(ResourceToDrop[index]);
                        resource.transform.position = new Vector3(enemyList[i].transform.position.x,height + 1,enemyList[i].transform.position.z);
                    }
                }
                Destroy(enemyList[i]);
                enemyList.RemoveAt(i);						
            }
        }
        // At most one whale is spawned per frame.
        if(enemyList.Count < MaxNumberOfEnemies){
            if(Time.time > rate){
                // Sin feeds x and cos feeds z. With the spawner at (30, 0, 30), a distance of 20
                // and an angle of 0, the whale appears at (30, ground height, 50).
                float distance = Random.Range(20.0f, 30.0f);
                float angle = Random.Range(0f, Mathf.PI * 2);
                float x = transform.position.x+ distance * Mathf.Sin(angle);
                float z = transform.position.z + distance * Mathf.Cos(angle);
                GameObject terrain = GameObject.Find("Terrain");
                TerrainGenerator script = (TerrainGenerator) terrain.GetComponent("TerrainGenerator"); 
                float height = script.getHeight(x,z);
                GameObject enemy = (GameObject)Instantiate(Enemy);
                enemy.transform.position = new Vector3(x,height,z);
                enemyList.Add(enemy);
                rate = Time.time + RateTimer;
            }
        }
    }

    /// <summary>
    /// The Destroy calls inside take an argument, so they reach Object.Destroy and not this method.
    /// </summary>
    public void Destroy(){
        for (int i = enemyList.Count-1; i >=0; i--) {
            for(int j = 0; j <NumberOfDrops; j++) {
                GameObject terrain = GameObject.Find("Terrain");
                TerrainGenerator script2 = (TerrainGenerator) terrain.GetComponent("TerrainGenerator"); 
                float height = script2.getHeight(enemyList[i].transform.position.x,enemyList[i].transform.position.z);
                int index = Random.Range(0,ResourceToDrop.Length);
                if(ResourceToDrop[index] != null){
                    GameObject resource = (GameObject)Instantiate(ResourceToDrop[index]);
                    resource.transform.position = new Vector3(enemyList[i].transform.position.x,height + 1,enemyList[i].transform.position.z);
                }
            }
            WhaleEnemyController script= (WhaleEnemyController)enemyList[i].GetComponent("WhaleEnemyController");
            Destroy(script.Sphere);
            Destroy(enemyList[i]);
            enemyList.RemoveAt(i);						
        }        
    }
}
