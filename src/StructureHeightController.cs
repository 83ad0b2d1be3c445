using UnityEngine;

public class StructureHeightController : MonoBehaviour {
	
	// Use this for initialization
	public void Start () {
		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float yValue = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		
		// Runs once on Start and puts the structure 3 units above the terrain at its x/z. Later
		// changes to terrain height are not followed.
		transform.position = new Vector3(transform.position.x, yValue + 3, transform.position.z);
	}
	
	// Update is called once per frame
	public void Update () {
	
	}
}
