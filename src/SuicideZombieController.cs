using UnityEngine;

public class SuicideZombieController : MonoBehaviour {
        	
	private float ElapsedTillExplosion = 1.0f;
	private float explosionTime;
	
	private bool explosionCreated;
	
	private float yValue;

	public GameObject Explosion;
	public GameObject ExplosionSmokeVertical;
	public GameObject ExplosionSmokeHortizontal;
	
	// Use this for initialization
	public void Start () {
		explosionTime = Time.time + ElapsedTillExplosion;
	}
	
	// Update is called once per frame
	public void Update () {
		transform.Rotate(Vector3.up * 10f, Space.Self);
		// yValue grows by 0.0008 each frame, so the step speeds up, e.g. 0.08 units per frame
		// after 100 frames.
		transform.Translate(Vector3.up * yValue, Space.Self);
		
		//Simulate gravity (we disabled the gravity on the rigidbody)
		yValue += 0.0008f;
		
		// This block runs every frame once the deadline passes. The flag below keeps the effects
		// to a single set.
		if (Time.time > explosionTime) {
			GameObject terrain = GameObject.Find("Terrain");
			TerrainGenerator terrainGenerator  = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
			float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		
			//Create explosion (avoiding replicated explosions as we have multiple colliders)
			if (!explosionCreated) {
				GameObject explosion = (GameObject) Instantiate(Explosion, new Vector3(transform.position.x, y + 5, transform.position.z), Quaternion.identity);
				// Explosion and both smoke effects are each removed 1 second after they spawn.
				Destroy(explosion, 1f);
				
				GameObject smokeH = (GameObject) Instantiate(ExplosionSmokeHortizontal, new Vector3(transform.position.x, y + 5, transform.position.z), Quaternion.identity);
				Destroy(smokeH, 1f);
				
				GameObject smokeV = (GameObject) Instantiate(ExplosionSmokeVertical);
				smokeV.transform.position = new Vector3(transform.position.x, y + 5, transform.position.z);
				Destroy(smokeV, 1f);
				
				explosionCreated = true;
			}
			
			//Check if we affected any enemies
			Collider[] cols = Physics.OverlapSphere(transform.position, 10.0f);
			foreach (Collider col in cols) {
				// its possible that the collider y is null
				if (!col) continue;
				
				if (col.rigidbody && !col.rigidbody.name.Equals("Generator(Clone)")) {
					col.rigidbody.AddExplosionForce(1000.0f, transform.position, 50, 10.0f);
				}
			}
		}
	}
}
