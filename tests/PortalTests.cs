/*
 * Checks the portal and its spawners: portal height, the way spawner limits and rates follow the
 * portal's fields, spawning and replacement of enemies, death drops, the suicide engineer turning
 * into a zombie, and the zombie's blast. Portal builds each scene with a target tagged Player, a
 * generator and a portal, then sets its limits and rate timers before the first step, so the
 * spawners pick those values up on that step. Enemies returns every object tagged Enemy, which is
 * how the tests count what the spawners keep alive.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PortalTests {
	/** A player, the generator and a portal whose spawners may keep only the given numbers of enemies. */
	static PortalController Portal (int snakes, int engineers, int walruses, int whales) {
		Play.NewScene();
		Play.Target("Player", "Player", new Vector3(0, 1, 0));
		GameScene.Generator(new Vector3(-30, 0, 0));
		PortalController portal = GameScene.PortalWithSpawners(new Vector3(40, 0, 40));
		portal.MaxSnakes = snakes;
		portal.MaxSuicide = engineers;
		portal.MaxWalruses = walruses;
		portal.MaxWhales = whales;
		// A one-second timer on every spawner is what the spawn-time checks below rely on: one new
		// enemy per second.
		portal.SnakeSpawnerRateTimer = portal.SuicideSpawnerRateTimer = portal.WalrusSpawnerRateTimer = portal.WhaleSpawnerRateTimer = 1;
		Scene.Step();
		return portal;
	}

	static GameObject[] Enemies () {
		return GameObject.FindGameObjectsWithTag("Enemy");
	}

	[Fact]
	public void PortalStandsAboveTheGroundSetsItsSpawnersUpAndFallsBelowZeroWithAllItsEnemies () {
		PortalController portal = Portal(1, 2, 3, 4);
		// The portal stands 4 above the ground at its own x and z.
		Assert.Equal(Play.Ground(40, 40) + 4, portal.transform.position.y, 4);
		WhaleEnemySpawnerController whales = (WhaleEnemySpawnerController) portal.transform.Find("Whale Enemy Spawner").GetComponent("WhaleEnemySpawnerController");
		SuicideEnemySpawnerController engineers = (SuicideEnemySpawnerController) portal.transform.Find("Suicide Enemy Spawner").GetComponent("SuicideEnemySpawnerController");
		// The child spawners took the portal's limits on the first step; later changes to the
		// portal reach them only through Apply.
		Assert.Equal(4, whales.MaxNumberOfEnemies);
		Assert.Equal(2, engineers.MaxNumberOfEnemies);
		Assert.Equal(1, whales.RateTimer);
		portal.MaxWhales = 5;
		portal.WhaleSpawnerRateTimer = 0.5f;
		portal.Apply();
		Assert.Equal(5, whales.MaxNumberOfEnemies);
		Assert.Equal(0.5f, whales.RateTimer);

		Scene.Step(3);
		GameObject[] spawned = Enemies();
		// Three seconds with rate timers of 1 and 0.5 produce at least four enemies.
		Assert.True(spawned.Length >= 4);
		// Health starts at 400 (the rocket test reads 300 after 100 damage), so 400 damage leaves
		// it at zero and still standing.
		portal.ApplyDamage(400);
		Scene.Step();
		Assert.True(portal);
		// A shot in the frame takes it below zero.
		BulletController bullet = Play.Spawn(GameScene.Bullet(), portal.transform.position).GetComponent<BulletController>();
		bullet.Damage = 1;
		Scene.Step();
		Assert.True(portal == null);
		Assert.Empty(Enemies());
		// Destroying the portal also destroys every enemy it spawned.
		foreach (GameObject enemy in spawned) Assert.True(enemy == null);
	}

	[Theory]
	[InlineData("Snake")]
	[InlineData("Walrus")]
	[InlineData("Whale")]
	public void SpawnerKeepsItsEnemiesAroundItAndReplacesTheDestroyedWithDrops (string kind) {
		// Only the spawner of the kind under test may keep two enemies; the others keep none.
		PortalController portal = Portal(kind == "Snake" ? 2 : 0, 0, kind == "Walrus" ? 2 : 0, kind == "Whale" ? 2 : 0);
		List<GameObject> seen = new List<GameObject>();
		for (int n = 0; n < 4 / Time.deltaTime; n++) {
			Scene.Step();
			foreach (GameObject enemy in Enemies()) {
				if (seen.Contains(enemy)) continue;
				// Where the spawner put it, before its own Start.
				float distance = Vector3.Distance(new Vector3(enemy.transform.position.x, 0, enemy.transform.position.z), new Vector3(40, 0, 40));
				// New enemies appear 20 to 30 from the portal at (40, 40), measured on the ground
				// plane.
				Assert.InRange(distance, 20, 30);
				Assert.StartsWith(kind, enemy.name);
				seen.Add(enemy);
				// The nth enemy appears between n and n + 0.1 seconds, which matches the
				// one-second timer.
				Assert.InRange(Time.time, seen.Count, seen.Count + 0.1f);
			}
		}
		Assert.Equal(2, seen.Count);

		GameObject dead = seen[0];
		Vector3 at = dead.transform.position;
		dead.SendMessage("ApplyDamage", 1000f);
		Scene.Step();
		Assert.True(dead == null);
		GameObject drop = GameObject.Find("Ammo Pickup(Clone)") ?? GameObject.Find("Health Pickup(Clone)");
		// The drop lands 1 above the ground at the dead enemy's x and z.
		Assert.Equal(new Vector3(at.x, Play.Ground(at.x, at.z) + 1, at.z), drop.transform.position);
		// The spawner replaces the dead enemy within the same step, so there are two enemies
		// again.
		Assert.Equal(2, Enemies().Length);
	}

	[Fact]
	public void SuicideSpawnerTurnsAnExplodingEngineerIntoTheExplosionEffect () {
		Portal(0, 1, 0, 0);
		// After 1.1 s the one-second timer has produced exactly one engineer.
		Scene.Step(1.1f);
		SuicideEngineerController engineer = Enemies()[0].GetComponent<SuicideEngineerController>();
		// Setting the state directly makes the next step swap the engineer for a suicide zombie 1
		// above the ground.
		engineer.state = SuicideEngineerController.State.EXPLODING;
		Vector3 at = engineer.transform.position;
		Scene.Step();
		Assert.True(engineer == null);
		GameObject zombie = GameObject.Find("Suicide Zombie(Clone)");
		Assert.Equal(new Vector3(at.x, Play.Ground(at.x, at.z) + 1, at.z), zombie.transform.position);
		Scene.Step(1.1f);
		Assert.True(zombie);
		Scene.Step(0.12f);
		// The zombie still exists after 1.1 s but is gone by 1.22 s.
		Assert.True(zombie == null);

		engineer = Enemies()[0].GetComponent<SuicideEngineerController>();
		engineer.ApplyDamage(100);
		Scene.Step();
		Assert.True(engineer == null);
		// Killed by damage instead, a replacement engineer leaves an ammo or health pickup.
		Assert.True(GameObject.Find("Ammo Pickup(Clone)") || GameObject.Find("Health Pickup(Clone)"));
	}

	[Fact]
	public void SuicideZombieSpinsRisesAndExplodesPushingBodiesButNotTheGenerator () {
		Play.NewScene();
		GameObject zombie = Play.Spawn(GameScene.SuicideZombie(), new Vector3(0, 2, 0));
		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(3, 2, 0);
		crate.AddComponent<SphereCollider>();
		Rigidbody body = crate.AddComponent<Rigidbody>();
		Rigidbody generator = GameScene.Generator(new Vector3(-3, 2, 0)).GetComponent<Rigidbody>();
		Scene.Step(0.9f);
		// Within 0.9 s the zombie has risen above its starting height of 2 and turned, but has not
		// exploded yet.
		Assert.True(zombie.transform.position.y > 2.1f);
		Assert.NotEqual(Vector3.forward, zombie.transform.forward);
		Assert.True(GameObject.Find("Explosion(Clone)") == null);
		Assert.Equal(Vector3.zero, body.velocity);
		Scene.Step(0.2f);
		Assert.True(GameObject.Find("Explosion(Clone)") && GameObject.Find("Horizontal Smoke(Clone)") && GameObject.Find("Vertical Smoke(Clone)"));
		// The blast between 0.9 and 1.1 s pushes the crate at +3 along +x, while the generator's
		// body stays still.
		Assert.True(body.velocity.x > 0);
		Assert.Equal(Vector3.zero, generator.velocity);
		// One set of effects, each gone a second after it appeared.
		Scene.Step(1);
		Assert.True(GameObject.Find("Explosion(Clone)") == null);
	}
}
