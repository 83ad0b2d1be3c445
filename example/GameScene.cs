/*
 * Build assembles the whole playable scene in a fixed order: Scene.Reset, then terrain, player,
 * camera, portal, generator, defences, monsters and a mine. Most helpers either create a live
 * object at a position, or take an object from Scene.Template, fit it with components and store it
 * in a controller's prefab field for that controller to instantiate later. Generator and Mine
 * instead turn their template into a live clone at once. Portal keeps the portal's controller from
 * Build, so Status can report its health beside counts of tagged enemies and shots; Program calls
 * Status after every command.
 */
using UnityEngine;

/// <summary>
/// Builds the game's scene in code from the game's own scripts, as a Unity scene would hold them.
/// Effects and pickups are blank placeholders: empty templates with a name.
/// </summary>
public static class GameScene {
	/// <summary>
	/// Set by Build. Status prints "fallen" once this controller tests false, which the engine's
	/// bool conversion gives for a destroyed object.
	/// </summary>
	public static PortalController Portal;

	/** The whole scene: terrain, camera, player, portal and spawners, generator and defences. */
	public static void Build () {
		// Build begins here, so every object below is created after the reset.
		Scene.Reset();
		// 100 cells over 200 units makes each cell 2 units wide, and the grid spans -100 to 100 on
		// both x and z. The terrain comes first because spawners look it up by the name "Terrain"
		// to read ground heights.
		Terrain(100, 200);
		Player(new Vector3(-20, 1, -20));
		// The camera starts at the player's x and z, 20 units up.
		MainCamera(new Vector3(-20, 20, -20));
		Portal = PortalWithSpawners(new Vector3(30, 0, 30));
		Generator(new Vector3(-30, 0, 10));
		Building(new Vector3(-10, 0, -30));
		Structure(new Vector3(10, 0, -10));
		SentryGun(new Vector3(-70, 1, -70));
		Emitter(new Vector3(20, 0, -40));
		// Three monsters per group, one unit apart along x: x = -15, -14 and -13 at z = -15 with
		// MonsterController, and x = -50, -49 and -48 at z = -40 with FlockingController.
		for (int i = 0; i < 3; i++) {
			Monster(new Vector3(-15 + i, 1, -15)).AddComponent<MonsterController>();
			FlockingController flocking = Monster(new Vector3(-50 + i, 1, -40)).AddComponent<FlockingController>();
			flocking.alignmentWeight = 0.2f;
			flocking.cohesionWeight = 0.5f;
			flocking.separationWeight = 0.3f;
			flocking.monsterToPlayerWeight = 1;
		}
		// A live copy of MineTemplate at the origin, named "Mine(Clone)".
		Mine(new Vector3(0, 0, 0));
	}

	/// <summary>
	/// Used for every effect and pickup field. Apart from what Scene.Template gives it, it gets no
	/// component.
	/// </summary>
	public static GameObject Placeholder (string name) {
		return Scene.Template(name);
	}

	/** "Terrain" with its generator and a flat box under the grid that mouse rays hit. */
	public static TerrainGenerator Terrain (int resolution, float size) {
		GameObject terrain = new GameObject("Terrain");
		terrain.tag = "Terrain";
		TerrainGenerator generator = terrain.AddComponent<TerrainGenerator>();
		// These must be set before TerrainGenerator's Awake, which sizes its height and
		// obstruction arrays from them.
		generator.Resolution = resolution;
		generator.Size = size;
		BoxCollider ground = terrain.AddComponent<BoxCollider>();
		// The box is size by 1 by size and centred 0.5 below the terrain's origin, so its top face
		// lies at y = 0. With size 200 it covers exactly the grid, from -100 to 100 on x and z.
		ground.size = new Vector3(size, 1, size);
		ground.center = new Vector3(0, -0.5f, 0);
		return generator;
	}

	/** The main camera, looking straight down. */
	public static GameObject MainCamera (Vector3 position) {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = position;
		// Turning 90 degrees about x carries forward (0, 0, 1) to (0, -1, 0), so the camera faces
		// straight down.
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<QuickCameraScript>();
		return camera;
	}

	/** The player, its turned model (child 0), a pistol and a rocket launcher held above its collider. */
	public static GameObject Player (Vector3 position) {
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.transform.position = position;
		player.AddComponent<CharacterController>();
		player.AddComponent<PlayerController_Cyvatix>();
		player.AddComponent<PathFinding>();
		// The model is added first so that it is child 0. The guns added after it become children
		// 1 and 2.
		Child(player, "Model", Vector3.zero);
		GameObject pistol = Child(player, "Pistol", new Vector3(0.6f, 1.2f, 0));
		pistol.AddComponent<NetworkView>();
		// Each gun gets its own freshly made projectile template.
		pistol.AddComponent<PistolEmitterController>().BulletPrefab = Bullet();
		GameObject launcher = Child(player, "Rocket Launcher", new Vector3(-0.6f, 1.5f, 0));
		launcher.AddComponent<NetworkView>();
		launcher.AddComponent<RocketEmitterController>().RocketPrefab = Rocket("Rocket");
		return player;
	}

	/// <summary>
	/// The world position is set before parenting, and the parent setter keeps world position. The
	/// offset is therefore in world axes and is not turned by the parent's rotation.
	/// </summary>
	public static GameObject Child (GameObject parent, string name, Vector3 offset) {
		GameObject child = new GameObject(name);
		child.transform.position = parent.transform.position + offset;
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Speed, Damage and LifeSpan stay 0 on this template. The trigger sphere of radius 0.25 is
	/// what lets BulletController's OnTriggerEnter fire.
	/// </summary>
	public static GameObject Bullet () {
		GameObject bullet = Scene.Template("Bullet");
		bullet.AddComponent<BulletController>();
		bullet.AddComponent<SphereCollider>().isTrigger = true;
		bullet.GetComponent<SphereCollider>().radius = 0.25f;
		bullet.AddComponent<Rigidbody>();
		return bullet;
	}

	/// <summary>
	/// Unlike a bullet, the rocket's sphere is not a trigger. The name is passed in so that the
	/// sentry's rockets can be told apart as "Enemy Rocket".
	/// </summary>
	public static GameObject Rocket (string name) {
		GameObject rocket = Scene.Template(name);
		RocketController controller = rocket.AddComponent<RocketController>();
		controller.Explosion = Placeholder("Explosion");
		controller.Smoke = Placeholder("Smoke");
		rocket.AddComponent<SphereCollider>().radius = 0.25f;
		rocket.AddComponent<Rigidbody>();
		return rocket;
	}

	/** The portal with its four spawners, named as PortalController looks for them. */
	public static PortalController PortalWithSpawners (Vector3 position) {
		GameObject portal = new GameObject("Portal");
		portal.transform.position = position;
		portal.AddComponent<BoxCollider>().size = new Vector3(4, 8, 4);
		PortalController controller = portal.AddComponent<PortalController>();
		controller.Health = 400;
		// Snake and suicide spawners get timers of 3, walrus and whale spawners 5, and each kind
		// gets a maximum of 2. With Health 400, Status prints portal=400.
		controller.SnakeSpawnerRateTimer = controller.SuicideSpawnerRateTimer = 3;
		controller.WalrusSpawnerRateTimer = controller.WhaleSpawnerRateTimer = 5;
		controller.MaxSnakes = controller.MaxSuicide = controller.MaxWalruses = controller.MaxWhales = 2;
		// All four spawners share this one array. A drop index from Random.Range(0, 2) is 0 (ammo)
		// or 1 (health).
		GameObject[] drops = { Placeholder("Ammo Pickup"), Placeholder("Health Pickup") };

		// Each spawner sits at the portal's centre, so spawn distances are measured from the
		// portal at (30, 0, 30).
		SnakeEnemySpawnerController snakes = Child(portal, "Snake Enemy Spawner", Vector3.zero).AddComponent<SnakeEnemySpawnerController>();
		snakes.Enemy = Snake();
		snakes.ResourceToDrop = drops;
		snakes.NumberOfDrops = 1;
		SuicideEnemySpawnerController engineers = Child(portal, "Suicide Enemy Spawner", Vector3.zero).AddComponent<SuicideEnemySpawnerController>();
		engineers.Enemy = Engineer();
		engineers.OnSuicideEnemy = SuicideZombie();
		engineers.ResourceToDrop = drops;
		engineers.NumberOfDrops = 1;
		WalrusEnemySpawnerController walruses = Child(portal, "Walrus Enemy Spawner", Vector3.zero).AddComponent<WalrusEnemySpawnerController>();
		walruses.Enemy = Walrus();
		walruses.ResourceToDrop = drops;
		walruses.NumberOfDrops = 1;
		WhaleEnemySpawnerController whales = Child(portal, "Whale Enemy Spawner", Vector3.zero).AddComponent<WhaleEnemySpawnerController>();
		whales.Enemy = Whale();
		whales.ResourceToDrop = drops;
		whales.NumberOfDrops = 1;
		return controller;
	}

	/// <summary>
	/// The "Enemy" tag is what Status counts, and the non-trigger sphere has radius 1.5.
	/// </summary>
	static GameObject EnemyTemplate (string name) {
		GameObject enemy = Scene.Template(name);
		enemy.tag = "Enemy";
		enemy.AddComponent<SphereCollider>().radius = 1.5f;
		return enemy;
	}

	public static GameObject Snake () {
		GameObject snake = EnemyTemplate("Snake");
		snake.AddComponent<Animation>();
		snake.AddComponent<SnakeEnemyController>().PosionSmokeEffect = Placeholder("Poison Smoke");
		snake.AddComponent<SnakeAnimationController>();
		return snake;
	}

	public static GameObject Engineer () {
		GameObject engineer = EnemyTemplate("Suicide Engineer");
		engineer.AddComponent<Rigidbody>();
		engineer.AddComponent<Animation>();
		// The engineer gets its own mine template, separate from the live mine that Build places.
		engineer.AddComponent<SuicideEngineerController>().Mine = MineTemplate();
		return engineer;
	}

	/// <summary>
	/// This helper does not go through EnemyTemplate, so the zombie has no "Enemy" tag and no
	/// collider, and Status never counts it.
	/// </summary>
	public static GameObject SuicideZombie () {
		GameObject zombie = Scene.Template("Suicide Zombie");
		zombie.AddComponent<Rigidbody>();
		SuicideZombieController controller = zombie.AddComponent<SuicideZombieController>();
		controller.Explosion = Placeholder("Explosion");
		controller.ExplosionSmokeHortizontal = Placeholder("Horizontal Smoke");
		controller.ExplosionSmokeVertical = Placeholder("Vertical Smoke");
		return zombie;
	}

	public static GameObject MineTemplate () {
		GameObject mine = Scene.Template("Mine");
		mine.AddComponent<SphereCollider>();
		MineController controller = mine.AddComponent<MineController>();
		controller.Explosion = Placeholder("Explosion");
		controller.ExplosionHortizontalSmoke = Placeholder("Horizontal Smoke");
		controller.ExplosionVerticalSmoke = Placeholder("Vertical Smoke");
		return mine;
	}

	public static GameObject Walrus () {
		GameObject walrus = EnemyTemplate("Walrus");
		walrus.AddComponent<LineRenderer>();
		WalrusEnemyController controller = walrus.AddComponent<WalrusEnemyController>();
		controller.HortizontalSmoke = Placeholder("Horizontal Smoke");
		controller.VerticalSmoke = Placeholder("Vertical Smoke");
		return walrus;
	}

	/// <summary>
	/// The ParticleSystem sits on the whale root and is handed to the controller, while the
	/// Animation goes on the lowercase child "whale".
	/// </summary>
	public static GameObject Whale () {
		GameObject whale = EnemyTemplate("Whale");
		whale.AddComponent<LineRenderer>();
		ParticleSystem charging = whale.AddComponent<ParticleSystem>();
		whale.AddComponent<WhaleEnemyController>().chargingParticleSystem = charging;
		GameObject model = new GameObject("whale");
		model.AddComponent<Animation>();
		model.transform.parent = whale.transform;
		return whale;
	}

	/** "Generator(Clone)", instantiated from the "Generator" template. */
	public static GameObject Generator (Vector3 position) {
		GameObject generator = Scene.Template("Generator");
		generator.AddComponent<Rigidbody>();
		generator.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
		// Instantiate copies the template to the given position as "Generator(Clone)"; the
		// template itself stays where Scene.Template put it.
		return (GameObject) Object.Instantiate(generator, position, Quaternion.identity);
	}

	public static GameObject Building (Vector3 position) {
		GameObject building = new GameObject("Building");
		building.transform.position = position;
		building.AddComponent<BuildingController>();
		Child(building, "Turret", new Vector3(0, 2, 0));
		return building;
	}

	public static GameObject Structure (Vector3 position) {
		GameObject structure = new GameObject("Structure");
		structure.tag = "Structure";
		structure.transform.position = position;
		structure.AddComponent<BoxCollider>().size = new Vector3(4, 6, 4);
		structure.AddComponent<StructureHeightController>();
		return structure;
	}

	public static SentryGunController SentryGun (Vector3 position) {
		GameObject gun = new GameObject("Sentry Gun");
		gun.transform.position = position;
		SentryGunController controller = gun.AddComponent<SentryGunController>();
		// With Speed 50 and LifeSpan 5, an enemy rocket flies at most 250 units, and each hit it
		// reports deals 10.
		controller.EnemyRocketPrefab = Rocket("Enemy Rocket");
		RocketController rocket = controller.EnemyRocketPrefab.GetComponent<RocketController>();
		rocket.Speed = 50;
		rocket.LifeSpan = 5;
		rocket.Damage = 10;
		return controller;
	}

	public static BulletEmitterController_Cyvatix Emitter (Vector3 position) {
		GameObject emitter = new GameObject("Bullet Emitter");
		emitter.transform.position = position;
		BulletEmitterController_Cyvatix controller = emitter.AddComponent<BulletEmitterController_Cyvatix>();
		controller.BulletPrefab = Bullet();
		controller.FireRate = 2;
		controller.RapidFire = 3;
		return controller;
	}

	/// <summary>
	/// Tagged "Enemy" but with none of the four enemy controllers, so Status counts it under
	/// monsters.
	/// </summary>
	public static GameObject Monster (Vector3 position) {
		GameObject monster = new GameObject("Monster");
		monster.tag = "Enemy";
		monster.transform.position = position;
		monster.AddComponent<CharacterController>();
		return monster;
	}

	public static GameObject Mine (Vector3 position) {
		return (GameObject) Object.Instantiate(MineTemplate(), position, Quaternion.identity);
	}

	/** Time, player position, enemies of each kind, bullets and rockets in flight, portal health. */
	public static string Status () {
		// Each enemy is counted under the first controller it carries, in the order snake,
		// engineer, walrus, whale. Anything else tagged "Enemy" counts as a monster.
		int snakes = 0, engineers = 0, walruses = 0, whales = 0, monsters = 0, bullets = 0, rockets = 0;
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
			if (enemy.GetComponent<SnakeEnemyController>()) snakes++;
			else if (enemy.GetComponent<SuicideEngineerController>()) engineers++;
			else if (enemy.GetComponent<WalrusEnemyController>()) walruses++;
			else if (enemy.GetComponent<WhaleEnemyController>()) whales++;
			else monsters++;
		}
		// Shots tagged "Bullet" count as bullets when they carry BulletController; every other
		// "Bullet"-tagged object counts as a rocket.
		foreach (GameObject shot in GameObject.FindGameObjectsWithTag("Bullet")) {
			if (shot.GetComponent<BulletController>()) bullets++;
			else rockets++;
		}
		// The invariant culture keeps "." as the decimal mark in any locale. For example,
		// Time.time 12.5 prints as t=12.50, and a missing player prints as "gone".
		GameObject player = GameObject.Find("Player");
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "t={0:F2} player={1} snakes={2} engineers={3} walruses={4} whales={5} monsters={6} bullets={7} rockets={8} portal={9}",
			Time.time, player ? player.transform.position.ToString() : "gone", snakes, engineers, walruses, whales, monsters,
			bullets, rockets, Portal ? Portal.Health.ToString("F0", System.Globalization.CultureInfo.InvariantCulture) : "fallen");
	}
}
