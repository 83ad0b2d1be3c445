/*
 * Checks the player's pistol and rocket launcher, the standalone emitter, the sentry gun and the
 * mine by placing them in a fresh scene, clicking or moving targets, and recording shots frame by
 * frame. Pistol turns the rocket launcher off, so a click produces pistol shots only. Shots looks
 * at every object tagged Bullet before each step and keeps the time, position and heading of the
 * first sighting. The recorded values therefore come from the frame after a shot's Start. The
 * tests then read speeds, spacing and aim from those records.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeaponTests {
	/** The player at the origin, with its rocket launcher switched off and the pistol's Damage set. */
	static PistolEmitterController Pistol (float damage) {
		GameObject player = GameScene.Player(Vector3.zero);
		// With the rocket launcher off, a left click fires only the pistol.
		player.transform.Find("Rocket Launcher").GetComponent<RocketEmitterController>().enabled = false;
		PistolEmitterController pistol = player.transform.Find("Pistol").GetComponent<PistolEmitterController>();
		pistol.Damage = damage;
		return pistol;
	}

	/** Steps the frames and gives each new shot (tagged "Bullet" from its Start on) with when, where and which way it was first seen. */
	static List<(GameObject shot, float time, Vector3 at, Vector3 forward)> Shots (float seconds) {
		List<(GameObject shot, float time, Vector3 at, Vector3 forward)> shots = new List<(GameObject, float, Vector3, Vector3)>();
		// Runs seconds / deltaTime frames; with a deltaTime of 0.02, one second is 50 frames.
		for (int n = 0; n < seconds / Time.deltaTime; n++) {
			foreach (GameObject shot in GameObject.FindGameObjectsWithTag("Bullet"))
				if (!shots.Exists(s => s.shot == shot)) shots.Add((shot, Time.time, shot.transform.position, shot.transform.forward));
			Scene.Step();
		}
		return shots;
	}

	[Fact]
	public void PistolFiresABurstOfThreeAtThePointedSpotAndTheBulletsHurtWhatTheyHit () {
		Play.NewScene();
		PistolEmitterController pistol = Pistol(10);
		SnakeEnemyController snake = Play.Spawn(GameScene.Snake(), new Vector3(6, 0, 0)).GetComponent<SnakeEnemyController>();
		Scene.Step();
		Play.Click(0, snake.transform.position);
		// The expected heading runs from the pistol to a point 1.5 above the snake; each shot must
		// match it within 1e-3.
		Vector3 aim = (snake.transform.position + new Vector3(0, 1.5f, 0) - pistol.transform.position).normalized;
		var shots = Shots(1);
		Assert.Equal(3, shots.Count);
		// The burst's shots are 0.1 to 0.13 s apart.
		Assert.InRange(shots[1].time - shots[0].time, 0.1f, 0.13f);
		Assert.InRange(shots[2].time - shots[1].time, 0.1f, 0.13f);
		foreach (var shot in shots) {
			Assert.True(Vector3.Distance(aim, shot.forward) < 1e-3f);
			Assert.True(shot.shot == null);
		}
		// Three hits of 10 each bring the snake to 70, and each bullet is destroyed on its hit.
		Assert.Equal(70, snake.Health);
	}

	[Fact]
	public void PistolInANetworkGameFiresOnlyFromItsOwnersView () {
		Play.NewScene();
		PistolEmitterController pistol = Pistol(10);
		Network.isServer = true;
		Scene.Step();
		Play.Click(0, new Vector3(4, 0, 0));
		Assert.Equal(3, Shots(1).Count);

		// Once the player's view is not its own, the same click fires nothing.
		pistol.networkView.isMine = false;
		Play.Click(0, new Vector3(4, 0, 0));
		Assert.Empty(Shots(1));
	}

	[Fact]
	public void RocketFliesAtThePointedSpotAndExplodesOnWhatItHits () {
		Play.NewScene();
		GameObject player = GameScene.Player(Vector3.zero);
		player.transform.Find("Pistol").GetComponent<PistolEmitterController>().enabled = false;
		player.transform.Find("Rocket Launcher").GetComponent<RocketEmitterController>().Damage = 100;
		PortalController portal = GameScene.PortalWithSpawners(new Vector3(0, 0, 15));
		Scene.Step();
		Play.Click(0, portal.transform.position);
		GameObject rocket = GameObject.Find("Rocket(Clone)");
		Scene.Step();
		Vector3 before = rocket.transform.position;
		Scene.Step();
		// The rocket covers 50 * deltaTime per frame, which is a speed of 50 units/s.
		Assert.Equal(50 * Time.deltaTime, Vector3.Distance(before, rocket.transform.position), 4);
		while (rocket) Scene.Step();
		// One rocket with Damage 100 takes the portal from 400 to 300.
		Assert.Equal(300, portal.Health);
		Assert.True(GameObject.Find("Explosion(Clone)") && GameObject.Find("Smoke(Clone)"));
		Scene.Step(1);
		Assert.True(GameObject.Find("Explosion(Clone)") == null && GameObject.Find("Smoke(Clone)") == null);
	}

	[Fact]
	public void EmitterFiresVolleysFourAheadAndTwoAboveTheGroundWithItsSettings () {
		Play.NewScene();
		BulletEmitterController_Cyvatix emitter = GameScene.Emitter(new Vector3(2, 0, 3));
		emitter.Speed = 20;
		emitter.Damage = 7;
		emitter.BulletLifeSpan = 0.5f;
		Scene.Step();
		GameObject bullet = GameObject.Find("Bullet(Clone)");
		// The first bullet appears 4 ahead along z (3 to 7) and 2 above the ground at the emitter.
		Assert.Equal(new Vector3(2, Play.Ground(2, 3) + 2, 7), bullet.transform.position);
		BulletController controller = bullet.GetComponent<BulletController>();
		// The emitter hands its Speed, BulletLifeSpan and Damage to each bullet.
		Assert.Equal(new[] { 20, 0.5f, 7 }, new[] { controller.Speed, controller.LifeSpan, controller.Damage });
		Scene.Step();
		// One frame later the bullet has moved 20 * deltaTime along z, as its Speed of 20 gives.
		Assert.Equal(new Vector3(2, Play.Ground(2, 3) + 2, 7 + 20 * Time.deltaTime), bullet.transform.position);
		// A burst of RapidFire = 3, then the next volley FireRate = 2 s after the first.
		var shots = Shots(2.5f);
		// With a 0.5 s life span, the first bullet is gone before the 2.5 s of recording end.
		Assert.True(bullet == null);
		Assert.Equal(6, shots.Count);
		Assert.InRange(shots[3].time - shots[0].time, 1.9f, 2.1f);
	}

	[Fact]
	public void SentryGunFiresRocketsAtThePlayerOnlyWhileItSeesThePlayer () {
		Play.NewScene();
		// Within 100 on z but 150 off on x: out of range, so the gun neither turns nor fires.
		Hurt player = Play.Target("Player", "Player", new Vector3(150, 1, -40));
		SentryGunController gun = GameScene.SentryGun(new Vector3(0, 1, -40));
		Assert.Empty(Shots(1));
		Assert.Equal(Vector3.forward, gun.transform.forward);
		player.transform.position = new Vector3(0, 1, 0);
		var rockets = Shots(3);
		// Three seconds of sight give 4 to 6 rockets, each 0.5 to 0.82 s after the one before.
		Assert.InRange(rockets.Count, 4, 6);
		for (int i = 1; i < rockets.Count; i++) Assert.InRange(rockets[i].time - rockets[i - 1].time, 0.5f, 0.82f);
		// First seen a frame after it appears 3 ahead, when it has flown a frame at 50 units/s.
		Assert.Equal(new Vector3(0, 1, -40 + 3 + 1), rockets[0].at);
		// The rockets reach the target, which records the damage they deal.
		Assert.True(player.Taken > 0);

		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0, 1, -20);
		// A 4 x 4 wall at z = -20 stands between the gun at -40 and the player at 0; the
		// one-second step lets rockets already fired fly the 40 units at 50 units/s before
		// recording starts.
		wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		Scene.Step(1);
		Assert.Empty(Shots(2).FindAll(r => r.shot.name == "Enemy Rocket(Clone)"));

		// With peers connected, each shot is one rocket spawned over the network from the prefab.
		Object.Destroy(wall);
		// A single connection is enough to switch the gun to network spawning.
		Network.connections = new NetworkPlayer[1];
		rockets = Shots(2);
		Assert.NotEmpty(rockets);
		for (int i = 0; i < rockets.Count; i++) Assert.Equal("Enemy Rocket(Clone)", rockets[i].shot.name);
		for (int i = 1; i < rockets.Count; i++) Assert.InRange(rockets[i].time - rockets[i - 1].time, 0.5f, 0.82f);
	}

	[Fact]
	public void MineExplodesAtANearbyEnemyPushingBodiesButNotTheGenerator () {
		Play.NewScene();
		Play.Target("Player", "Player", new Vector3(50, 1, 50));
		GameObject mine = GameScene.Mine(new Vector3(0, 0, 0));
		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(3, 1, 0);
		crate.AddComponent<SphereCollider>();
		Rigidbody body = crate.AddComponent<Rigidbody>();
		Rigidbody generator = GameScene.Generator(new Vector3(-3, 0, 0)).GetComponent<Rigidbody>();
		Scene.Step();
		// The mine settles 0.5 above the ground.
		Assert.Equal(Play.Ground(0, 0) + 0.5f, mine.transform.position.y, 4);
		Assert.Equal(Vector3.zero, body.velocity);

		// The zone is a square: 4 along x and 4 along z is inside.
		Play.Target("Snake", "Enemy", new Vector3(4, 1, 4));
		Scene.Step();
		Assert.True(mine == null);
		GameObject explosion = GameObject.Find("Explosion(Clone)");
		// The explosion appears 5 above the ground at the mine's x and z.
		Assert.Equal(new Vector3(0, Play.Ground(0, 0) + 5, 0), explosion.transform.position);
		Assert.True(GameObject.Find("Horizontal Smoke(Clone)") && GameObject.Find("Vertical Smoke(Clone)"));
		Assert.True(body.velocity.x > 0);
		// The crate at +3 is pushed along +x, while the generator's body stays still.
		Assert.Equal(Vector3.zero, generator.velocity);
		Scene.Step(1);
		Assert.True(explosion == null);
	}

	[Fact]
	public void MineTakesDamageUntilItsHealthRunsOut () {
		Play.NewScene();
		Play.Target("Player", "Player", new Vector3(50, 1, 50));
		GameObject mine = GameScene.Mine(new Vector3(0, 0, 0));
		Scene.Step();
		mine.SendMessage("ApplyDamage", 5f);
		Scene.Step();
		// Two hits of 5 are needed: the mine survives the first and is gone after the second.
		Assert.True(mine);
		mine.SendMessage("ApplyDamage", 5f);
		Scene.Step();
		Assert.True(mine == null);
	}
}
