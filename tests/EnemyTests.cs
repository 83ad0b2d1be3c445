using UnityEngine;
using Xunit;

public class EnemyTests {
	static Hurt Player () {
		Play.NewScene();
		return Play.Target("Player", "Player", new Vector3(0, 1, 0));
	}

	static float Flat (Vector3 a, Vector3 b) {
		return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
	}

	[Fact]
	public void TurretFacesTheNearestEnemyInRangeOnTheGroundPlane () {
		Play.NewScene();
		Transform turret = GameScene.Building(Vector3.zero).transform.GetChild(0);
		Play.Target("Far", "Enemy", new Vector3(0, 0, 150));
		Scene.Step();
		Assert.Equal(Vector3.forward, turret.forward);
		Hurt near = Play.Target("Near", "Enemy", new Vector3(0, 9, -20));
		Play.Target("Farther", "Enemy", new Vector3(30, 0, 0));
		Scene.Step();
		Assert.Equal(new Vector3(0, 0, -1), turret.forward);
		Object.Destroy(near.gameObject);
		Scene.Step();
		Scene.Step();
		Assert.Equal(new Vector3(1, 0, 0), turret.forward);
		Object.Destroy(GameObject.Find("Farther"));
		Scene.Step();
		Scene.Step();
		Assert.Equal(new Vector3(1, 0, 0), turret.forward);
	}

	[Fact]
	public void MonsterSwarmsOnlyToAPlayerWithinTen () {
		Player();
		GameObject near = GameScene.Monster(new Vector3(8, 1, 0));
		near.AddComponent<MonsterController>();
		GameObject far = GameScene.Monster(new Vector3(-30, 1, 0));
		far.AddComponent<MonsterController>();
		Scene.Step(0.5f);
		Assert.Equal(new Vector3(7, 1, 0), near.transform.position);
		Assert.Equal(new Vector3(-30, 1, 0), far.transform.position);
		// An enemy it tracks since Start is destroyed: the monster swarms on without it.
		Object.Destroy(far);
		Scene.Step(0.5f);
		Assert.Equal(new Vector3(6, 1, 0), near.transform.position);
	}

	[Fact]
	public void FlockingMonsterMovesAlongItsWeightedBlendAndTurnsToIt () {
		Player();
		GameObject monster = GameScene.Monster(new Vector3(20, 1, 0));
		FlockingController flocking = monster.AddComponent<FlockingController>();
		flocking.alignmentWeight = 1;
		flocking.cohesionWeight = 3;
		flocking.separationWeight = 1;
		flocking.monsterToPlayerWeight = 0.1f;
		GameObject neighbour = GameScene.Monster(new Vector3(20, 1, 10));
		Scene.Step();
		// Cohesion (0, 0, 1) times 3 - 1, and (-20, 0, 0) to the player times 0.1.
		Vector3 blend = new Vector3(-2, 0, 2).normalized;
		Assert.Equal(new Vector3(20, 1, 0) + blend * 2 * Time.deltaTime, monster.transform.position);
		Assert.Equal(blend, monster.transform.forward);
		// With its neighbour destroyed, only the player pulls.
		Object.Destroy(neighbour);
		Scene.Step();
		Vector3 before = monster.transform.position;
		Scene.Step();
		Assert.Equal(before + (new Vector3(0, 1, 0) - before).normalized * 2 * Time.deltaTime, monster.transform.position);
	}

	[Fact]
	public void SnakePoisonsThePlayerEveryTwoSecondsAndIsDestroyedAtNoHealth () {
		Hurt player = Player();
		GameObject snake = Play.Spawn(GameScene.Snake(), new Vector3(10, 0, 5));
		Scene.Step();
		Assert.Equal(Play.Ground(10, 5) + 3, snake.transform.position.y, 4);
		Assert.Equal(1, player.Hits);
		Assert.Equal(new Vector3(0, 3, 0), GameObject.Find("Poison Smoke(Clone)").transform.position);
		Scene.Step(1.9f);
		Assert.Equal(1, player.Hits);
		Scene.Step(0.2f);
		Assert.Equal(2, player.Hits);
		Assert.Equal(WrapMode.Loop, snake.GetComponent<Animation>().wrapMode);
		Assert.True(snake.GetComponent<Animation>().IsPlaying("Action"));
		SnakeEnemyController controller = snake.GetComponent<SnakeEnemyController>();
		snake.SendMessage("ApplyDamage", 99f);
		Assert.Equal(SnakeEnemyController.State.SQUIRMING, controller.state);
		snake.SendMessage("ApplyDamage", 1f);
		Assert.Equal(SnakeEnemyController.State.DESTROYED, controller.state);
	}

	[Fact]
	public void SnakeSquirmsToItsGoalAndPoisonsStructuresAndTheGenerator () {
		Hurt player = Player();
		GameObject snake = Play.Spawn(GameScene.Snake(), new Vector3(0, 0, 60));
		Scene.Step();
		Vector3 before = snake.transform.position;
		Scene.Step();
		Assert.Equal(0.2f, Flat(before, snake.transform.position), 4);
		Assert.Equal(0, player.Hits);

		// A structure straight ahead within 10 is poisoned for 1.
		Hurt structure = Play.Target("Structure", "Structure", snake.transform.position + snake.transform.forward * 5);
		Scene.Step();
		Assert.Equal(1, structure.Taken);

		// With no player, it goes for the generator and poisons it for 10.
		Object.Destroy(player.gameObject);
		Object.Destroy(structure.gameObject);
		Hurt generator = GameScene.Generator(snake.transform.position + new Vector3(5, 0, 5)).AddComponent<Hurt>();
		Scene.Step(2.1f);
		Assert.Equal(10, generator.Taken);
	}

	[Fact]
	public void SuicideEngineerExplodesAtItsGoalLaysMinesAndFallsToBulletsOrDamage () {
		Player();
		GameScene.Generator(new Vector3(-30, 0, 0));
		SuicideEngineerController runner = Play.Spawn(GameScene.Engineer(), new Vector3(8, 0, 0)).GetComponent<SuicideEngineerController>();
		SuicideEngineerController layer = Play.Spawn(GameScene.Engineer(), new Vector3(-8, 0, -8)).GetComponent<SuicideEngineerController>();
		SuicideEngineerController shot = Play.Spawn(GameScene.Engineer(), new Vector3(8, 0, 8)).GetComponent<SuicideEngineerController>();
		SuicideEngineerController hurt = Play.Spawn(GameScene.Engineer(), new Vector3(-8, 0, 8)).GetComponent<SuicideEngineerController>();
		GameObject bullet = Play.Spawn(GameScene.Bullet(), new Vector3(0, 50, 0));
		bullet.GetComponent<BulletController>().LifeSpan = 100;
		Scene.Step();
		runner.state = SuicideEngineerController.State.ATTACKING_PLAYER;
		runner.transform.forward = new Vector3(0, 1, 0) - runner.transform.position;
		layer.state = SuicideEngineerController.State.LAYING_MINES;
		layer.Goal = layer.transform.position + new Vector3(1, 0, 1);
		shot.state = hurt.state = SuicideEngineerController.State.IDLE;
		Scene.Step();
		// The mine is laid 2 back along z from where the engineer stands at its goal.
		Assert.Equal(layer.transform.position - new Vector3(0, 0, 2), GameObject.Find("Mine(Clone)").transform.position);
		Assert.True(Mathf.Abs(runner.transform.position.x) > 4);
		Assert.Equal(SuicideEngineerController.State.ATTACKING_PLAYER, runner.state);
		Scene.Step(0.2f);
		Assert.Equal(SuicideEngineerController.State.EXPLODING, runner.state);

		bullet.transform.position = shot.transform.position;
		hurt.ApplyDamage(100);
		Scene.Step();
		Assert.Equal(SuicideEngineerController.State.DESTORYED, shot.state);
		Assert.Equal(SuicideEngineerController.State.DESTORYED, hurt.state);

		// With no player, a mine layer at its goal goes on to attack, whatever it draws.
		Object.Destroy(GameObject.Find("Player"));
		SuicideEngineerController[] layers = new SuicideEngineerController[20];
		for (int i = 0; i < layers.Length; i++)
			layers[i] = Play.Spawn(GameScene.Engineer(), new Vector3(-100 + 10 * i, 0, 60)).GetComponent<SuicideEngineerController>();
		Scene.Step();
		foreach (SuicideEngineerController l in layers) {
			l.state = SuicideEngineerController.State.LAYING_MINES;
			l.Goal = l.transform.position;
		}
		Scene.Step();
		foreach (SuicideEngineerController l in layers) Assert.NotEqual(SuicideEngineerController.State.LAYING_MINES, l.state);
	}

	[Fact]
	public void WalrusLasersAPlayerWithinTwentyAndTeleportsNearItEveryThreeSeconds () {
		Hurt player = Player();
		WalrusEnemyController walrus = Play.Spawn(GameScene.Walrus(), new Vector3(10, 0, 10)).GetComponent<WalrusEnemyController>();
		LineRenderer beam = walrus.GetComponent<LineRenderer>();
		Scene.Step();
		Assert.Equal(WalrusEnemyController.State.SHOOTING_LASER, walrus.state);
		Assert.False(beam.enabled);
		Scene.Step();
		Assert.True(beam.enabled);
		Assert.Equal(new Vector3(0, 2, 0), beam.GetPosition(1));
		Assert.Equal(1, player.Hits);
		Scene.Step(1);
		Assert.Equal(51, player.Hits);
		Vector3 before = walrus.transform.position;
		Scene.Step(2);
		Assert.NotEqual(before, walrus.transform.position);
		Assert.InRange(Flat(walrus.transform.position, Vector3.zero), 10, 20);
		Assert.True(GameObject.Find("Horizontal Smoke(Clone)") && GameObject.Find("Vertical Smoke(Clone)"));
	}

	[Fact]
	public void WalrusWithNoPlayerLasersTheGenerator () {
		Play.NewScene();
		Hurt generator = GameScene.Generator(new Vector3(45, 0, 45)).AddComponent<Hurt>();
		WalrusEnemyController walrus = Play.Spawn(GameScene.Walrus(), new Vector3(40, 0, 40)).GetComponent<WalrusEnemyController>();
		Scene.Step(0.1f);
		Assert.Equal(WalrusEnemyController.State.SHOOTING_LASER, walrus.state);
		Assert.True(walrus.GetComponent<LineRenderer>().enabled);
		Assert.Equal(new Vector3(45, 1, 45), walrus.GetComponent<LineRenderer>().GetPosition(1));
		Assert.True(generator.Hits > 0);
	}

	[Fact]
	public void WalrusWhosePlayerIsGoneGoesForTheGeneratorFromWhereverItWas () {
		Hurt player = Player();
		Hurt generator = GameScene.Generator(new Vector3(-150, 0, 150)).AddComponent<Hurt>();
		WalrusEnemyController shooting = Play.Spawn(GameScene.Walrus(), new Vector3(10, 0, 10)).GetComponent<WalrusEnemyController>();
		WalrusEnemyController roaming = Play.Spawn(GameScene.Walrus(), new Vector3(0, 0, -40)).GetComponent<WalrusEnemyController>();
		Scene.Step(0.1f);
		Assert.Equal(WalrusEnemyController.State.SHOOTING_LASER, shooting.state);
		Assert.Equal(WalrusEnemyController.State.SQUIRMING, roaming.state);
		Object.Destroy(player.gameObject);
		float[] before = { Flat(shooting.transform.position, generator.transform.position), Flat(roaming.transform.position, generator.transform.position) };
		Scene.Step(40);
		// Neither lasers the generator from afar: both walk toward it.
		Assert.Equal(0, generator.Hits);
		Assert.Equal(WalrusEnemyController.State.SQUIRMING, shooting.state);
		Assert.Equal(WalrusEnemyController.State.SQUIRMING, roaming.state);
		Assert.True(Flat(shooting.transform.position, generator.transform.position) < before[0] - 50);
		Assert.True(Flat(roaming.transform.position, generator.transform.position) < before[1] - 50);
	}

	[Fact]
	public void WhaleChargesThreeSecondsThenLasersThePlayer () {
		Hurt player = Player();
		GameObject whale = Play.Spawn(GameScene.Whale(), new Vector3(20, 0, 0));
		WhaleEnemyController controller = whale.GetComponent<WhaleEnemyController>();
		Scene.Step();
		Assert.Equal(Play.Ground(20, 0) + 4, whale.transform.position.y, 4);
		Assert.Equal(WhaleEnemyController.State.CHARGING_LASER, controller.state);
		Assert.True(whale.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(whale.transform.Find("whale").GetComponent<Animation>().IsPlaying("fastswim"));
		Scene.Step(3);
		Assert.Equal(0, player.Hits);
		Scene.Step(0.1f);
		Assert.Equal(WhaleEnemyController.State.SHOOTING_LASER, controller.state);
		Assert.True(whale.GetComponent<LineRenderer>().enabled);
		Assert.Equal(new Vector3(0, 1.1f, 0), whale.GetComponent<LineRenderer>().GetPosition(1));
		Assert.True(player.Hits > 0);
	}

	[Fact]
	public void WhaleBreaksItsChargeOffWhenThePlayerLeavesAndStartsOver () {
		Hurt player = Player();
		WhaleEnemyController whale = Play.Spawn(GameScene.Whale(), new Vector3(20, 0, 0)).GetComponent<WhaleEnemyController>();
		Scene.Step(2);
		Assert.Equal(WhaleEnemyController.State.CHARGING_LASER, whale.state);
		player.transform.position = new Vector3(-60, 1, 0);
		Scene.Step();
		Assert.Equal(WhaleEnemyController.State.SWIMMING, whale.state);
		player.transform.position = whale.transform.position + new Vector3(-10, 0, 0);
		Scene.Step(2);
		Assert.Equal(WhaleEnemyController.State.CHARGING_LASER, whale.state);
		Scene.Step(1.1f);
		Assert.Equal(WhaleEnemyController.State.SHOOTING_LASER, whale.state);
	}

	[Fact]
	public void WhaleWhosePlayerIsGoneSwimsToTheGeneratorAndLasersIt () {
		Hurt player = Player();
		Hurt generator = GameScene.Generator(new Vector3(0, 0, 120)).AddComponent<Hurt>();
		WhaleEnemyController whale = Play.Spawn(GameScene.Whale(), new Vector3(0, 0, 45)).GetComponent<WhaleEnemyController>();
		Scene.Step();
		Assert.Equal(WhaleEnemyController.State.SWIMMING, whale.state);
		Object.Destroy(player.gameObject);
		Scene.Step(20);
		Assert.Equal(WhaleEnemyController.State.SHOOTING_LASER, whale.state);
		Assert.True(generator.Hits > 0);
	}
}
