using UnityEngine;

/**
* 
* 	Keeps the camera at a fixed height above the terrain.
*
*/
public class QuickCameraScript : MonoBehaviour {
	private TerrainGenerator terrainGenerator;

	/**
	* 
	* 	Base initialization.
	*
	*/
	public void Start() {
		// The terrain is looked up once. An object named "Terrain" with a TerrainGenerator must
		// exist when Start runs.
		GameObject terrain = GameObject.Find("Terrain");
		terrainGenerator = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
	}

	public void Update() {
        // Each frame the camera is held 20 units above the ground under it. Only its height
        // changes.
        float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);
        transform.position = new Vector3(transform.position.x, y + 20, transform.position.z);
	}
}
