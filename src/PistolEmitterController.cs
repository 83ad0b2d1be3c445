using UnityEngine;

/**
* 
* 	Controls the pistol weapon's behaviour, for creating bullets,
*		for example, the speed, damage and fireRate.
*
*/
public class PistolEmitterController : MonoBehaviour {
	private float nextFire;
	private int currentNumberBulletsToRapidFire;
	private float nextRapidFire;

	/** The bullet prefab to be used and spawn in-game */
	public GameObject BulletPrefab;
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
	* 	Fires a bullet towards the point where the mouse is pointing,
	*		spawning it over the network when in a multiplayer game.
	*
	*/
	private void fireBullet () {
/**------------------------
* Supporting Multiplayer
*/
		Debug.Log (Network.isServer);
        // Either flag means a network game. Network.Instantiate in group 0 creates the bullet on
        // the other peers as well.
        if (Network.isServer || Network.isClient) {
           Debug.Log ("enter here");
           // The bullet starts half a unit above the emitter.
           GameObject bullet = Network.Instantiate(BulletPrefab, new Vector3 (this.transform.position.x, this.transform.position.y + .5f, this.transform.position.z), new Quaternion(), 0) as GameObject;
             
           Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();

            
            // The bullet aims at whatever the mouse ray hits within 400 units. With no hit it
            // keeps the emitter's forward.
            if (Physics.Raycast(mouseRay, out hit, 400)) {
                Vector3 MousePosition = hit.point;
                // The unit vector from the emitter to the hit point becomes the bullet's forward,
                // so it flies at that point.
                Vector3 dir = MousePosition - this.transform.position;
                dir.Normalize ();
                bullet.transform.forward = dir;
            }
            else {
                bullet.transform.forward = this.transform.forward;
            }
            
            // These fields are copied right after creation, before the bullet's own Start runs.
            BulletController bc = (BulletController) bullet.GetComponent("BulletController");
			bc.Speed = this.Speed;
			bc.LifeSpan = this.BulletLifeSpan;
			bc.Damage = this.Damage;
			


        // not a multiplayer game
        } else {
          Debug.Log ("local shooting");
          GameObject bullet = (GameObject) Instantiate(BulletPrefab);
  
          Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
          RaycastHit hit = new RaycastHit();

          // moves the direction where the mouse it's pointing
          if (Physics.Raycast(mouseRay, out hit, 400)) {
              Vector3 MousePosition = hit.point;
              Vector3 dir = MousePosition - this.transform.position;
              dir.Normalize ();
              bullet.transform.position = this.transform.position + this.transform.forward * .1f;
              bullet.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y + .5f, this.transform.position.z);
              bullet.transform.forward = dir;
          } else {
              bullet.transform.position = this.transform.position + this.transform.forward * .1f;
              bullet.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y + .5f, this.transform.position.z);
              bullet.transform.forward = this.transform.forward;
          }
/**
*
* End supporting Multiplayer
*----------------------*/

            BulletController bc = (BulletController) bullet.GetComponent("BulletController");
			bc.Speed = this.Speed;
			bc.LifeSpan = this.BulletLifeSpan;
			bc.Damage = this.Damage;
        }
	}

	/**
	* 
	*	This function makes sure that the weapon fire rapid bullets.
	*
	*/
	private void rapidFireBullets () {
		// Each call fires at most one bullet, spaced at least RapidFireDelay apart, and counts the
		// burst down by one.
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
		Speed = 100.0f;
		// A Damage of zero counts as not set in the inspector.
		if (Damage == 0) {
			Damage = 100;
		}
		FireRate = 1;
		// A trigger fires a burst of 3 bullets about 0.1 s apart, and bursts start at least
		// FireRate = 1 s apart. A click at t = 0 fires near 0, 0.1 and 0.2, and the next burst
		// comes after t = 1.
		RapidFire = 3;
		RapidFireDelay = 0.1f;
		BulletLifeSpan = 1000.0f;
	}

	/**
	*	
	*	Detects whether the player has clicked the left mouse button and spawns a bullet if true.
	*		
	*	This will determine whether we are shooting in single player or multiplayer
	*
	*/
	public void Update () {
        // Offline, the mouse is read directly. Online, only the owner of this networkView reads
        // it, so each player fires only their own pistol.
        if(!Network.isServer && !Network.isClient)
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
    		// This keeps a started burst going on later frames, even after the button is released.
    		if (currentNumberBulletsToRapidFire != 0) {
    			this.rapidFireBullets();
    		}
        }
        else if(networkView.isMine)
	    {
    		if (Input.GetMouseButton(0) && Time.time > nextFire)
    		{
    			if (RapidFire > 0)
    			{
    				currentNumberBulletsToRapidFire = RapidFire;
    				this.rapidFireBullets();
    			}
    			else
    			{
    				this.fireBullet();
    			}
    			nextFire = Time.time + FireRate;
    		}
    		if (currentNumberBulletsToRapidFire != 0)
    		{
    			this.rapidFireBullets();
    		}
    	}
	}
}
