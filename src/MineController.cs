/*
 * Places a mine just above the terrain and, every frame, checks all objects tagged Enemy against a
 * square around it. The first enemy found inside that square sets off a single explosion with
 * smoke effects and a physics push, and then the mine removes itself. ApplyDamage can also remove
 * the mine, but that path creates no explosion.
 */
using UnityEngine;

/**
* 
* 	Controls the behaviour of a mine, it explodes when an enemy comes close to it.
*
*/
public class MineController : MonoBehaviour {
	private bool explosionCreated;
	
	public GameObject Explosion;
	public GameObject ExplosionHortizontalSmoke;
	public GameObject ExplosionVerticalSmoke;

	/** How much damage this mine can take before it is destroyed */
	public float Health;

	/**
	* 
	* 	Base initialization.
	*
	*/
	public void Start() {
		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		// Lifts the mine half a unit above the terrain height sampled at its own x/z position.
		transform.position = new Vector3(transform.position.x, (y + 0.5f), transform.position.z);

		explosionCreated = false;
		// Health is reset here, so any value set in the inspector is replaced by 10.
		Health = 10;
	}

	/**
	* 
	*	Base update.
	*
	*/
	public void Update() {
		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);

		GameObject player = GameObject.Find("Player");
		Vector3 playerPosition = player.transform.position;

		float hitDistance = 5;

		GameObject[] enemies;
		enemies = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject e in enemies) {
			Vector3 position = e.transform.position;
			// The test is a square on x/z, not a circle. An enemy offset by 4.9 on both axes
			// (about 6.9 units away) still triggers it, while an offset of exactly 5 on either
			// axis does not.
			if (transform.position.x > position.x - hitDistance && transform.position.x < position.x + hitDistance &&
			    transform.position.z > position.z - hitDistance && transform.position.z < position.z + hitDistance) {
				// Destroy only takes effect after this frame, so the loop keeps checking the
				// remaining enemies. The flag stops a second enemy in range from spawning another
				// explosion in the same frame.
				if (!explosionCreated) {
					GameObject explosion = (GameObject) Instantiate(Explosion);
					explosion.transform.position = new Vector3(transform.position.x, y + 5, transform.position.z);
					Destroy(explosion, 1);
					
					GameObject explosionHorizontal = (GameObject) Instantiate(ExplosionHortizontalSmoke);
					explosionHorizontal.transform.position = new Vector3(transform.position.x, y + 5, transform.position.z);
					Destroy(explosionHorizontal, 1);
					
					GameObject explosionVertical = (GameObject) Instantiate(ExplosionVerticalSmoke);
					explosionVertical.transform.position = new Vector3(transform.position.x, y + 5, transform.position.z);
					Destroy(explosionVertical, 1);
					
					Collider[] Hits = Physics.OverlapSphere(transform.position, 10.0f);
					foreach (Collider Hit in Hits) {
						if (!Hit) continue;
						// Every rigidbody within 10 units is pushed, except the generator's.
						if (Hit.rigidbody && !Hit.rigidbody.name.Equals("Generator(Clone)")) {
							Hit.rigidbody.AddExplosionForce(1000.0f, transform.position, 50, 10.0f);
						}
					}
					explosionCreated = true;
				}
				Destroy(gameObject);
			}
		}
	}

	/**
	*
	*	Applies damage to this mine.
	*
	*/
	public void ApplyDamage (float damage) {
		// A mine destroyed by damage skips the explosion and push that Update performs.
		this.Health -= damage;
		if (this.Health <= 0) {
			Destroy(this.gameObject);
		}
	}
}
