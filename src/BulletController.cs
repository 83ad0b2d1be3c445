using UnityEngine;

/**
* 
* 	Controls the behaviour of a bullet, applying the necessary
*		speed, damage and lifespan.
*
*/
public class BulletController : MonoBehaviour {
	private float aliveTime;

	public float Speed;
	public float Damage;

	public float LifeSpan;

	/**
	* 	Base initialization.
	*
	*/
	public void Start() {
		// The emitter sets LifeSpan right after Instantiate, which is before this Start runs.
		aliveTime = Time.time + LifeSpan;
		tag = "Bullet";
	}

	/**
	*	Base update.
	*
	*	Translates according to the speed of the bullet.
	*	Destroys the bullet when the timer is done.
	*/
	public void Update() {
		if (Time.time > aliveTime) {
			Destroy(this.gameObject);
		} else {
			transform.Translate(0, 0, Speed * Time.deltaTime, Space.Self);
		}
	}

	/**
	* 
	*	Applies the bullet's damage to what it hit and destroys the bullet.
	*
	*/
	public void OnTriggerEnter(Collider collider) {
		collider.gameObject.SendMessage("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
		Destroy(this.gameObject);
	}
}
