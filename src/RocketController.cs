using UnityEngine;

/**
* 
* 	Controls the behaviour of a rocket, applying the necessary
*		speed, damage and lifespan.
*
*/
public class RocketController : MonoBehaviour {
	private float aliveTime;

	public GameObject Explosion;
	public GameObject Smoke;

	public float Speed;
	public float Damage;

	public float LifeSpan;

	private void Death() {
	}
	
	/**
	* 	Base initialization.
	*
	*/
	public void Start() {
		// aliveTime is the absolute time of expiry. The emitter sets LifeSpan right after
		// Instantiate, which is before this Start runs.
		aliveTime = Time.time + LifeSpan;
		tag = "Bullet";
	}

	/**
	*	Base update.
	*
	*	Translates according to the speed of the rocket.
	*	Destroys the rocket when the timer is done.
	*/
	public void Update() {
		if (Time.time > aliveTime) {
			Destroy(this.gameObject);
		} else {
			// The rocket moves along its own forward at Speed units per second. Speed 50 at 60 fps
			// gives about 0.83 units per frame.
			transform.Translate(0, 0, Speed * Time.deltaTime, Space.Self);
		}
	}

	/**
	* 
	*	Spawns an explosion and smoke at the point of impact, applies the rocket's damage to what
	*		it hit and destroys the rocket.
	*
	*/
	public void OnCollisionEnter(Collision collision) {
        // The explosion and smoke appear where the rocket is on impact and are removed after 1 s.
        GameObject explosion = (GameObject) Instantiate(Explosion);
        explosion.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        Destroy(explosion, 1);

        GameObject smoke = (GameObject) Instantiate(Smoke);
        smoke.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        Destroy(smoke, 1);
		collision.gameObject.SendMessage("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
		Destroy(this.gameObject);
	}
}
