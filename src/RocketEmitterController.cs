using UnityEngine;

/**
* 
* 	Controls the rocket weapon's behaviour, for creating bullets,
*		for example, the speed, damage and fireRate.
*
*/
public class RocketEmitterController : MonoBehaviour {
	private float nextFire;
	private int currentNumberBulletsToRapidFire;
	private float nextRapidFire;

	/** The bullet prefab to be used and spawn in-game */
	public GameObject RocketPrefab;
	/** Bullet speed */
	private float Speed;
	/** Damage of the bullet */
	public float Damage;
	/** Rate of fire bullets */
	private float FireRate;
	/** Sequential number of bullets be shot */
	private int RapidFire;
	/** The rapid fire delay */
	private float RapidFireDelay;
	/** Span life of the bullet */
	private float BulletLifeSpan;

	/**
	* 
	* 	Fires a singular bullet towards the point where the mouse is facing.
	*
	*/
	private void fireBullet () {
	  // The rocket starts at the emitter's position and rotation. The aim below then replaces its
	  // forward.
	  GameObject rocket = (GameObject) Instantiate(RocketPrefab);
      rocket.transform.position = this.transform.position;
      rocket.transform.rotation = this.transform.rotation;

      

      Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit = new RaycastHit();

      // Aiming matches the pistol: it goes at the mouse ray's hit within 400 units, or keeps the
      // emitter's forward.
      if (Physics.Raycast(mouseRay, out hit, 400)) {
          Vector3 MousePosition = hit.point;
          Vector3 dir = MousePosition - this.transform.position;
          dir.Normalize ();
          rocket.transform.forward = dir;
      }
      else {
          rocket.transform.forward = this.transform.forward;
      }
      
	  // These fields are copied before the rocket's Start runs, so its expiry uses BulletLifeSpan.
	  RocketController rc = (RocketController) rocket.GetComponent("RocketController");
      rc.Speed = this.Speed;
      rc.LifeSpan = this.BulletLifeSpan;
      rc.Damage = this.Damage;
	}

	/**
	* 
	*	Fires a rapid amount of bullets.
	*
	*/
	private void rapidFireBullets () {
		if (Time.time > nextRapidFire) {
			this.fireBullet();
			this.nextRapidFire = Time.time + RapidFireDelay;
			currentNumberBulletsToRapidFire -= 1;
		}
	}

	/**
	* 
	*	Base initialization.
	*	Sets the default speed, fire rate, rapid fire delay, bullet lifespan and damage.
	*
	*/
	public void Start () {
		Speed = 50.0f;
		// A Damage of zero counts as not set in the inspector.
		if (Damage == 0) {
			Damage = 10000;
		}
		FireRate = 0.8f;
		// With RapidFire at 0, each press fires one rocket, at least 0.8 s apart. A held button
		// fires near 0, 0.8, 1.6 and so on. The burst path only runs if RapidFire is raised.
		RapidFire = 0;
		RapidFireDelay = 0.5f;
		BulletLifeSpan = 1000.0f;
	}

	/**
	*	
	*	Detects whether the player has clicked the left mouse button and spawns a bullet if true.
	*
	*/
	public void Update () {
		// Only the owner of this networkView reads the mouse.
		if(networkView.isMine)
		{
			if (Input.GetMouseButton(0) && Time.time > nextFire) {
				if (RapidFire > 0) {
					currentNumberBulletsToRapidFire = RapidFire;
					this.rapidFireBullets();
				}
				else {
					this.fireBullet();
				}
				nextFire = Time.time + FireRate;
			}
			if (currentNumberBulletsToRapidFire != 0) {
				this.rapidFireBullets();
			}
		}
	}
}
