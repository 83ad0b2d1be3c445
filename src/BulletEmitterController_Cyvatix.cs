/*
 * Fires bullet prefabs along this object's forward direction on a timer, optionally in bursts.
 * Update starts a volley once Time.time passes nextFire. When RapidFire is above 1, the first shot
 * fires at once and the remaining shots are left in currentNumberBulletsToRapidFire, which later
 * frames spend one shot per RapidFireDelay. Each bullet is placed 4 units ahead, set 2 units above
 * the terrain, and given Speed, BulletLifeSpan and Damage.
 */
using UnityEngine;

public class BulletEmitterController_Cyvatix : MonoBehaviour {

	private float nextFire = 0.0f;
	private int currentNumberBulletsToRapidFire;
	private float nextRapidFire = 0.0f;
	public GameObject BulletPrefab;
	public float Speed = 10;
	public float Damage = 1;
	public float FireRate;
	public int RapidFire = 1;
	public float RapidFireDelay = 0.1f;
	public float BulletLifeSpan = 10;

	// Use this for initialization
	public void Start () {
	}

	
	private void fireBullet()
	{
		GameObject FiredBullet = GameObject.Instantiate(BulletPrefab) as GameObject;
		FiredBullet.transform.position = transform.position + transform.forward * 4;
		FiredBullet.transform.forward = transform.forward;


		GameObject Terrain = GameObject.Find ("Terrain");
		TerrainGenerator Gen = Terrain.GetComponent ("TerrainGenerator") as TerrainGenerator;
		// Terrain height is sampled at the emitter's own x and z, not at the spawn point 4 units
		// ahead.
		float y = Gen.getHeight (transform.position.x, transform.position.z);
		FiredBullet.transform.position = new Vector3 (FiredBullet.transform.position.x, y + 2, FiredBullet.transform.position.z);

		BulletController controller = FiredBullet.GetComponent ("BulletController") as BulletController;
		controller.Speed = Speed;
		controller.LifeSpan = BulletLifeSpan;
		controller.Damage = Damage;
	}

	
	private void rapidFireBullets()
	{
		if(Time.time > nextRapidFire)
		{
			fireBullet();
			// nextRapidFire spaces the burst shots apart.
			nextRapidFire = Time.time + RapidFireDelay;
			--currentNumberBulletsToRapidFire;
		}
	}
	
	public void Update () 
	{
        if (Time.time > nextFire)
        {
            if (RapidFire > 1)
            {
                // For example, with RapidFire 3, one shot fires now and the count drops to 2. The
                // next two shots then fire at least RapidFireDelay apart. If FireRate is shorter
                // than the whole burst, a new volley resets the count before the old one finishes.
                currentNumberBulletsToRapidFire = RapidFire;
                rapidFireBullets();
            }
            else
            {
                fireBullet();
            }
            nextFire = Time.time + FireRate;
        }

        if (currentNumberBulletsToRapidFire != 0) 
		{
			rapidFireBullets();
        }
	}
}
