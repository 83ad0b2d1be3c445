/*
 * Each frame, finds the object named "Player", turns toward it and fires rockets at it. Line of
 * sight is refreshed by a ray cast along the gun's current forward direction, up to 100 units. A
 * hit on a Player-tagged object sets line of sight to true, any other hit sets it to false, and no
 * hit keeps the previous value. The gun turns and fires only when the player is within 100 on both
 * x and z, and farther than 30 on at least one of them.
 */
using UnityEngine;

public class SentryGunController : MonoBehaviour {

	private const float SentryGunRange = 100;
	private const float LaserDistance = 30;
	public Quaternion SentryGunRotation;
	public GameObject EnemyRocketPrefab;
	private bool targetIsLineOfSight = true;
	private float nextFire = 0.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		GameObject Player = GameObject.Find ("Player");
		if(Player != null)
		{
			Vector3 target = Player.transform.position;
			
			RaycastHit hit = new RaycastHit();
			// The ray follows the gun's facing, not the direction to the player, so line of sight
			// turns true only once the gun points at the player.
			if (Physics.Raycast (transform.position, transform.forward, out hit, SentryGunRange))
			{
				if(hit.transform.gameObject.tag == "Player")
				{	
					targetIsLineOfSight = true;
				
				}
				else
				{
					targetIsLineOfSight = false;
				
				}
			
			}
			// If i am within sentry gun shooting range and not within laser range
			if ((Mathf.Abs(transform.position.x - target.x) < SentryGunRange) &&
			    (Mathf.Abs(transform.position.z - target.z) < SentryGunRange)) 
			{
				// The checks are per axis, so the zones are squares. For example, an offset of
				// (20, 40) passes because 40 is over 30, while an offset of (20, 25) does not.
				if ((Mathf.Abs (transform.position.x - target.x) > LaserDistance) ||
					(Mathf.Abs (transform.position.z - target.z) > LaserDistance)) 
				{
					Vector3 toward = target - transform.position;
					transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(toward.normalized), Time.time * 0.1f);
					
					if (nextFire < Time.time && targetIsLineOfSight)
					{
						// With peers connected, the rocket is spawned over the network instead.
						GameObject missle = (Network.connections.Length > 0 ? Network.Instantiate(EnemyRocketPrefab, transform.position, transform.rotation, 0) : GameObject.Instantiate(EnemyRocketPrefab)) as GameObject;
						missle.transform.position = transform.position + transform.forward * 3;
						missle.transform.rotation = transform.rotation;



						// The next shot waits a random 0.5 to 0.8 seconds.
						nextFire = Time.time + Random.Range(0.5f,0.8f);
					}
                }
			}
		}
		
	}
}
