/*
 * Places a portal four units above the terrain and hands its spawner settings to the child spawner
 * objects. Each child is matched by exact name: Suicide, Whale, Walrus or Snake Enemy Spawner.
 * Children with any other name are ignored. Apply and Start run the same placement and setup, but
 * only Apply gives Health a default, so whichever runs last writes the spawner values. Once damage
 * drives Health below zero, the portal tears down every matched spawner and then destroys itself.
 * On a server it does this through the network as well.
 */
using UnityEngine;

/**
* 
* 	Controls the Portal: places it on the terrain, configures its enemy spawners
*		and destroys them when the portal's health runs out.
*
*/
public class PortalController : MonoBehaviour {
	public enum HoverState {
		UP, DOWN
	}
	private float yValue;		
	private float initialHeight;

	/// <summary>
	/// These rate and maximum values are copied into the matching spawner only when Apply or Start
	/// runs. Changing them afterwards has no effect on a spawner until Apply is called again.
	/// </summary>
	public float SuicideSpawnerRateTimer;
	public int MaxSuicide;
	
	public float WhaleSpawnerRateTimer;
	public int MaxWhales;
	
	public float WalrusSpawnerRateTimer;
	public int MaxWalruses;
	
	public float SnakeSpawnerRateTimer;
	public int MaxSnakes;
	
	/// <summary>
	/// Set to true once the teardown in ApplyDamage finishes. Because Destroy is deferred, other
	/// scripts can still read the true value during the same frame.
	/// </summary>
	public bool IsDestroyed;
	public float Health;
	public HoverState hoverState;

	/**
	*
	* 	Sets up the portal and its enemy spawners.
	*
	*/
	public void Apply () {
        // A Health of 0 means none was set, so 400 is used instead. Start has no such default.
        if (Health == 0) {
            Health = 400;
        }

		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		// Places the portal four units above the terrain height at its x/z position.
		transform.position = new Vector3(transform.position.x, (y + 4), transform.position.z);
		
		IsDestroyed = false;
		
		// Iterating a Transform visits only its direct children, so a spawner nested deeper is not
		// configured.
		foreach (Transform child in transform) {
			if (child.gameObject.name.Equals("Suicide Enemy Spawner")) {
				SuicideEnemySpawnerController suicideEnemySpawnerController = (SuicideEnemySpawnerController) 
					child.GetComponent("SuicideEnemySpawnerController");
				suicideEnemySpawnerController.RateTimer = SuicideSpawnerRateTimer;
				suicideEnemySpawnerController.MaxNumberOfEnemies = MaxSuicide;
			} else if (child.gameObject.name.Equals("Whale Enemy Spawner")) {
				WhaleEnemySpawnerController whaleEnemySpawnerController = (WhaleEnemySpawnerController) 
					child.GetComponent("WhaleEnemySpawnerController");
				whaleEnemySpawnerController.RateTimer = WhaleSpawnerRateTimer;
				whaleEnemySpawnerController.MaxNumberOfEnemies = MaxWhales;
			} else if (child.gameObject.name.Equals("Walrus Enemy Spawner")) {
				WalrusEnemySpawnerController walrusEnemySpawnerController = (WalrusEnemySpawnerController) 
					child.GetComponent("WalrusEnemySpawnerController");
				walrusEnemySpawnerController.RateTimer = WalrusSpawnerRateTimer;
				walrusEnemySpawnerController.MaxNumberOfEnemies = MaxWalruses;
			} else if (child.gameObject.name.Equals("Snake Enemy Spawner")) {
				SnakeEnemySpawnerController snakeEnemySpawnerController = (SnakeEnemySpawnerController) 
					child.GetComponent("SnakeEnemySpawnerController");
				snakeEnemySpawnerController.RateTimer = SnakeSpawnerRateTimer;
				snakeEnemySpawnerController.MaxNumberOfEnemies = MaxSnakes;
			}
		}
	}

	/**
	*	Base initialization.
	*	Sets the default number of enemies, height of the portal, and initial rate to spawn enemies.
	*/
	public void Start () {
		GameObject terrain = GameObject.Find("Terrain");
		TerrainGenerator terrainGenerator = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
		float y = terrainGenerator.getHeight(transform.position.x, transform.position.z);
		transform.position = new Vector3(transform.position.x, (y + 4), transform.position.z);
		
		IsDestroyed = false;
		
		foreach (Transform child in transform) {
			if (child.gameObject.name.Equals("Suicide Enemy Spawner")) {
				SuicideEnemySpawnerController suicideEnemySpawnerController = (SuicideEnemySpawnerController) 
					child.GetComponent("SuicideEnemySpawnerController");
				suicideEnemySpawnerController.RateTimer = SuicideSpawnerRateTimer;
				suicideEnemySpawnerController.MaxNumberOfEnemies = MaxSuicide;
			} else if (child.gameObject.name.Equals("Whale Enemy Spawner")) {
				WhaleEnemySpawnerController whaleEnemySpawnerController = (WhaleEnemySpawnerController) 
					child.GetComponent("WhaleEnemySpawnerController");
				whaleEnemySpawnerController.RateTimer = WhaleSpawnerRateTimer;
				whaleEnemySpawnerController.MaxNumberOfEnemies = MaxWhales;
			} else if (child.gameObject.name.Equals("Walrus Enemy Spawner")) {
				WalrusEnemySpawnerController walrusEnemySpawnerController = (WalrusEnemySpawnerController) 
					child.GetComponent("WalrusEnemySpawnerController");
				walrusEnemySpawnerController.RateTimer = WalrusSpawnerRateTimer;
				walrusEnemySpawnerController.MaxNumberOfEnemies = MaxWalruses;
			} else if (child.gameObject.name.Equals("Snake Enemy Spawner")) {
				SnakeEnemySpawnerController snakeEnemySpawnerController = (SnakeEnemySpawnerController) 
					child.GetComponent("SnakeEnemySpawnerController");
				snakeEnemySpawnerController.RateTimer = SnakeSpawnerRateTimer;
				snakeEnemySpawnerController.MaxNumberOfEnemies = MaxSnakes;
			}
		}
	}

	/**
	* 
	*	Base update.
	*
	*/
	public void Update () {
	}

	/**
	* 	Applies damage to the portal's health.
	*
	*/
	public void ApplyDamage(float damage) {
		Health = Health - damage;
		// The test is strictly below zero. With Health at 400, four hits of 100 leave it at 0 and
		// the portal stands; the fifth hit makes it -100 and starts the teardown.
		if (Health < 0) {
			foreach (Transform child in transform) {
				if (child.gameObject.name.Equals("Suicide Enemy Spawner")) {
					SuicideEnemySpawnerController suicideEnemySpawnerController = (SuicideEnemySpawnerController) 
						child.GetComponent("SuicideEnemySpawnerController");
					suicideEnemySpawnerController.Destroy();
				} else if (child.gameObject.name.Equals("Whale Enemy Spawner")) {
					WhaleEnemySpawnerController whaleEnemySpawnerController = (WhaleEnemySpawnerController) 
						child.GetComponent("WhaleEnemySpawnerController");
					whaleEnemySpawnerController.Destroy();
				} else if (child.gameObject.name.Equals("Walrus Enemy Spawner")) {
					WalrusEnemySpawnerController walrusEnemySpawnerController = (WalrusEnemySpawnerController) 
						child.GetComponent("WalrusEnemySpawnerController");
					walrusEnemySpawnerController.Destroy();
				} else if (child.gameObject.name.Equals("Snake Enemy Spawner")) {
					SnakeEnemySpawnerController snakeEnemySpawnerController = (SnakeEnemySpawnerController) 
						child.GetComponent("SnakeEnemySpawnerController");
					snakeEnemySpawnerController.Destroy();
				}
			}

            // On the server the portal is removed through the network and also destroyed locally;
            // other peers only destroy it locally.
            if (Network.isServer) {
                Network.Destroy(gameObject);
                Destroy(gameObject);
            }
            else {
			     Destroy(gameObject);
            }
			IsDestroyed = true;
		}
	}
}
