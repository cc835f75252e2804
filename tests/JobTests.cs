/*
 * Tests each game script against the engine in UnityEngine.cs, with seconds turned into
 * 0.02-second steps, so each expected number follows from a count of steps. A fresh JobTests
 * instance for each test resets the engine, sends Console output, and with it every Debug.Log
 * line, into its own StringWriter, and clears game over. Scores, health, the ad and sign-in state
 * are statics that outlive a test, so some tests clear them first or restore them in a finally.
 * Hit, Round and Player build the setups that recur: a one-step trigger hit, a started round with
 * its HUD, and a flyable player.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using ProgressBar;
using Xunit;

// The scripts keep their state in statics, as in Unity, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, then the rules they rest on: each builds the few
/// objects the job needs, steps the stand-in engine and reads what the scripts produced.
/// </summary>
public class JobTests {
	readonly StringWriter log = new StringWriter ();

	public JobTests () {
		Engine.Reset ();
		Console.SetOut (log);
		GameplayManager.setGameOver (false);
	}

	/// <summary>
	/// The tag doubles as the name, and a radius above zero adds a sphere collider of that radius.
	/// </summary>
	static GameObject Thing (string tag = "Untagged", Vector3 position = default, float radius = 0, bool prefab = false) {
		var thing = new GameObject (tag, prefab) { tag = tag };
		thing.transform.position = position;
		if (radius > 0) thing.AddComponent<Collider> ().radius = radius;
		return thing;
	}

	/// <summary>
	/// A prefab by default, so it stays out of Count until a script copies it.
	/// </summary>
	static GameObject Inactive (string tag, bool prefab = true) {
		GameObject thing = Thing (tag, prefab: prefab);
		thing.SetActive (false);
		return thing;
	}

	/// <summary>
	/// Counts inactive objects too; a destroyed one drops out at the end of the step that destroys
	/// it.
	/// </summary>
	static int Count (string tag) => Engine.objects.Count (o => o.tag == tag);

	static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
		Assert.True (Vector3.Distance (expected, actual) < tolerance, expected + " expected, got " + actual);
	}

	/// <summary>Something tagged tag lands on target: one step.</summary>
	static void Hit (GameObject target, string tag) {
		// A radius of 1 at the target's own position overlaps any collider there, so
		// OnTriggerEnter reaches both sides in this step; the hitter stays in the scene unless a
		// script destroys it.
		Thing (tag, target.transform.position, 1);
		Engine.Step (Engine.dt);
	}

	/// <summary>A started round: GameplayManager with its HUD.</summary>
	static GameplayManager Round () {
		var manager = Thing ().AddComponent<GameplayManager> ();
		manager.timeTextField = Thing ().AddComponent<Text> ();
		manager.finalCamera = Inactive ("Camera", false);
		manager.hud = Thing ();
		manager.resultHud = Inactive ("Result", false);
		manager.resultHudTime = manager.resultHud.AddComponent<InstantGuiElement> ();
		manager.resultHudScore = manager.resultHud.AddComponent<InstantGuiElement> ();
		// One step, so that the manager's OnEnable and Start have run.
		Engine.Step (Engine.dt);
		return manager;
	}

	static PlayerController Player () {
		GameObject player = Thing ("Player");
		var controller = player.AddComponent<PlayerController> ();
		controller.playerRigidbody = player.AddComponent<Rigidbody> ();
		controller.sun = Thing ();
		controller.turboFlame = Inactive ("Flame", false);
		controller.bulletSpawnPosition = Thing ();
		controller.bulletSpawnPosition.transform.parent = player.transform;
		controller.bulletPrefab = Inactive ("Bullet");
		controller.bulletPrefab.AddComponent<Rigidbody> ();
		return controller;
	}

	[Fact]
	public void EarthSpinsAndItsLightSweeps () {
		GameObject earth = Thing ();
		var rotator = earth.AddComponent<EarthRotator> ();
		rotator.earthRenderer = earth.AddComponent<MeshRenderer> ();
		rotator.atmosphereRenderer = Thing ().AddComponent<MeshRenderer> ();
		rotator.rotationSpeed = 100;
		Engine.Step (1);
		// One second of spinning turns the forward direction from +Z to -X.
		Near (new Vector3 (-1, 0, 0), earth.transform.forward);
		float low = 1, high = -1;
		// 400 steps are 8 seconds; the light direction reaches both -1 and 1 in x or z, so it
		// sweeps all the way round, and the two materials get the same vector at every step.
		for (int i = 0; i < 400; i++) {
			Engine.Step (Engine.dt);
			Vector3 light = rotator.earthRenderer.material.GetVector ("_LightDir");
			Assert.Equal (light, rotator.atmosphereRenderer.material.GetVector ("_LightDir"));
			low = Math.Min (low, Math.Min (light.x, light.z));
			high = Math.Max (high, Math.Max (light.x, light.z));
		}
		Assert.InRange (low, -1.01f, -0.98f);
		Assert.InRange (high, 0.98f, 1.01f);
	}

	[Fact]
	public void MoonOrbitsTheEarth () {
		GameObject moon = Thing (position: new Vector3 (1100, 0, 0));
		var rotator = moon.AddComponent<MoonRotator> ();
		rotator.earth = Thing (position: new Vector3 (100, 0, 0));
		rotator.rotationSpeed = 90;
		Engine.Step (1);
		// 90 a second is a quarter orbit: a moon 1000 from the Earth along +X ends 1000 along +Z,
		// within 1 unit.
		Near (new Vector3 (100, 0, 1000), moon.transform.position, 1);
	}

	[Fact]
	public void PlayerFliesWithTurboAndSteers () {
		PlayerController player = Player ();
		Engine.Step (1);
		// The default speed carries the player 100 along Z in a second; with Jump held the next
		// second covers 400 and the flame shows.
		Near (new Vector3 (0, 0, 100), player.transform.position);
		Input.held.Add ("Jump");
		Engine.Step (1);
		Near (new Vector3 (0, 0, 500), player.transform.position);
		Assert.True (player.turboFlame.activeSelf);
		Input.held.Clear ();
		Input.axes["Vertical"] = 1;
		Input.axes["Horizontal"] = 1;
		Engine.Step (1);
		Assert.False (player.turboFlame.activeSelf);
		// Vertical and Horizontal at 1 for a second tip the nose slightly down and the up vector
		// slightly toward +X; the sun stays about 50000 ahead along Z.
		Assert.InRange (player.transform.forward.y, -0.04f, -0.03f);
		Assert.InRange ((player.transform.rotation * Vector3.up).x, 0.03f, 0.04f);
		Assert.InRange (player.sun.transform.position.z - player.transform.position.z, 49997, 50000);
	}

	[Fact]
	public void PlayerShootsWhileFire1IsHeld () {
		PlayerController player = Player ();
		// With speed 0 the spawn point stays put, so bullet positions can be checked against it.
		player.speed = 0;
		player.bulletSpawnPosition.transform.position = new Vector3 (0, 0, 30);
		Input.held.Add ("Fire1");
		Engine.Step (1.2f);
		// 60 steps with Fire1 held give 10 bullets, about one every 6 steps.
		Assert.Equal (10, Count ("Bullet"));
		Input.held.Clear ();
		Engine.Step (Engine.dt);
		GameObject last = Engine.objects.Last (o => o.tag == "Bullet");
		Vector3 velocity = last.GetComponent<Rigidbody> ().velocity;
		Assert.InRange (velocity.z, 1180, 1220);
		Assert.InRange (velocity.x, -20, 20);
		// The last bullet flies at about 1200 along Z and has moved for two steps from the spawn
		// point.
		Near (player.bulletSpawnPosition.transform.position + velocity * (2 * Engine.dt), last.transform.position, 1);
		Engine.Step (5);
		// Five seconds later every bullet is gone.
		Assert.Equal (0, Count ("Bullet"));
	}

	[Fact]
	public void EscapeLeavesTheGameOrQuits () {
		Player ();
		Input.held.Add ("escape");
		Engine.Step (1);
		// Escape held on the first step sends the player to MenuScene, and LoadScene stops the
		// engine, ending Step early.
		Assert.Contains ("LoadScene MenuScene", log.ToString ());
		Assert.False (Engine.running);
		Engine.Reset ();
		Player ();
		Input.held.Add ("escape");
		// Frame takes escape's one key-down step with no physics, and the Step after it sees
		// escape as still held, not down; the game still leaves.
		Engine.Frame ();
		Engine.Step (1);
		Assert.False (Engine.running);
		Engine.Reset ();
		// GameExitScript alone: a quiet second first, then escape quits the application, which
		// also stops the engine.
		Thing ().AddComponent<GameExitScript> ();
		Engine.Step (1);
		Input.held.Add ("escape");
		Engine.Step (1);
		Assert.Contains ("Application.Quit", log.ToString ());
		Assert.False (Engine.running);
	}

	[Fact]
	public void EnemiesSpawnFarOutWhileTheGameRuns () {
		var spawner = Thing ().AddComponent<EnemySpawner> ();
		spawner.earth = Thing ();
		spawner.enemyPrefab = Inactive ("Enemy");
		spawner.enemyPrefab.AddComponent<Rigidbody> ();
		Engine.Step (1);
		Assert.Equal (0, Count ("Enemy"));
		Engine.Step (Engine.dt);
		GameObject enemy = Engine.objects.Single (o => o.tag == "Enemy");
		Vector3 at = enemy.transform.position;
		// Nothing appears in the first 50 steps; the 51st brings one enemy at z 50000 within 5000
		// sideways, moving at speed 1 toward the Earth at the origin.
		Assert.Equal (50000, at.z);
		Assert.InRange (at.x, -5000, 5000);
		Near ((-at).normalized, enemy.GetComponent<Rigidbody> ().velocity);
		Engine.Step (15);
		Assert.Equal (2, Count ("Enemy"));
		GameplayManager.setGameOver (true);
		// A second enemy comes within 15 seconds; after game over, 60 seconds add just one more.
		Engine.Step (60);
		Assert.Equal (3, Count ("Enemy"));
	}

	[Fact]
	public void EnemyClosesInAndFiresUntilGameOver () {
		GameObject enemy = Thing ("Enemy", new Vector3 (0, 0, 2500));
		var body = enemy.AddComponent<Rigidbody> ();
		body.velocity = new Vector3 (0, 0, -1);
		var controller = enemy.AddComponent<EnemyController> ();
		controller.earth = Thing ();
		controller.player = Thing (position: new Vector3 (0, 0, 4000));
		controller.rocketPrefab = Thing ("Rocket", prefab: true);
		controller.rocketPrefab.AddComponent<Rigidbody> ();
		controller.fastRocketPrefab = Thing ("Rocket", prefab: true);
		controller.fastRocketPrefab.AddComponent<Rigidbody> ();
		// 0.52 seconds is 26 steps: the speed grows from 1 to about 50, and two rockets leave, one
		// at 200 toward the Earth below and one at 500 toward the player above.
		Engine.Step (0.52f);
		Assert.InRange (body.velocity.magnitude, 49.9f, 50);
		var shots = Engine.objects.Where (o => o.tag == "Rocket").Select (o => o.GetComponent<Rigidbody> ().velocity).ToList ();
		Assert.Equal (2, shots.Count);
		Assert.Contains (shots, v => Vector3.Distance (v, new Vector3 (0, 0, -200)) < 0.1f);
		Assert.Contains (shots, v => Vector3.Distance (v, new Vector3 (0, 0, 500)) < 0.1f);
		controller.player.transform.position = new Vector3 (0, 0, 100000);
		Engine.Step (5);
		// With the player moved out to 100000, one rocket is left after five more seconds.
		Assert.Equal (1, Count ("Rocket"));
		GameplayManager.setGameOver (true);
		Engine.Step (30);
		// Game over stops the enemy, and no rocket is added in the next 30 seconds.
		Assert.Equal (0, body.velocity.magnitude);
		Assert.Equal (1, Count ("Rocket"));
	}

	[Fact]
	public void EnemyHoloLightFollowsThePlayersDistance () {
		GameObject enemy = Thing ();
		var light = enemy.AddComponent<EnemyLight> ();
		light.holo = enemy.AddComponent<Light> ();
		light.player = Thing (position: new Vector3 (0, 0, 8000));
		Engine.Step (1.02f);
		// The range follows the distance: 200 with the player 8000 away, 1000 at 100000, and 50
		// once the player is destroyed.
		Assert.Equal (200, light.holo.range, 0.01f);
		light.player.transform.position = new Vector3 (0, 0, 100000);
		Engine.Step (1);
		Assert.Equal (1000, light.holo.range);
		UnityEngine.Object.Destroy (light.player);
		Engine.Step (1);
		Assert.Equal (50, light.holo.range);
	}

	[Fact]
	public void EnemyDiesOnTheHitAfterItsHealthReachesZero () {
		ScoreManager.clearPlayerScore ();
		ScoreManager.clearPlayerKills ();
		GameObject enemy = Thing ("Enemy", radius: 100);
		var damage = enemy.AddComponent<EnemyDamage> ();
		damage.explosionBigParticle = Inactive ("Big");
		damage.explosionSmallParticle = Inactive ("Small");
		// With 1 HP the first bullet leaves the enemy alive with a small explosion and 1 point;
		// the second kills it, for 1 + 1 + 100 = 102 points and one kill.
		damage.enemyHP = 1;
		Hit (enemy, "Bullet");
		Assert.False (enemy == null);
		Assert.Equal (0, Count ("Bullet"));
		Assert.Equal (1, Count ("Small"));
		Assert.Equal (ScoreManager.ENEMY_DAMAGE_SCORE, ScoreManager.getPlayerScore ());
		Hit (enemy, "Bullet");
		Assert.True (enemy == null);
		Assert.Equal (1, Count ("Big"));
		Assert.Equal (2 * ScoreManager.ENEMY_DAMAGE_SCORE + ScoreManager.ENEMY_DESTROY_SCORE, ScoreManager.getPlayerScore ());
		Assert.Equal (1, ScoreManager.getPlayerKills ());
	}

	[Fact]
	public void ShootingTheMoonCostsAndARocketKillsIt () {
		ScoreManager.clearPlayerScore ();
		GameObject moon = Thing ("Orb", radius: 300);
		var damage = moon.AddComponent<MoonDamage> ();
		damage.explosionHugeParticle = Inactive ("Huge");
		damage.explosionBigParticle = Inactive ("Big");
		damage.explosionSmallParticle = Inactive ("Small");
		Hit (moon, "Bullet");
		// One bullet leaves the moon 49 HP and costs points; one rocket then finishes it,
		// deactivating it with big and huge explosions and reporting the achievement at 100.
		Assert.Equal (49, damage.moonHP);
		Assert.True (ScoreManager.getPlayerScore () < 0);
		Assert.Equal (1, Count ("Small"));
		Hit (moon, "Rocket");
		Assert.False (moon.activeSelf);
		Assert.Equal (0, Count ("Rocket"));
		Assert.Equal (1, Count ("Big"));
		Assert.Equal (1, Count ("Huge"));
		Assert.Contains ("ReportProgress YOUR_ACHIEVEMENT_KILL_THE_MOON_ID 100", log.ToString ());
	}

	/// <summary>
	/// A radius-10 player whose explosion is a scene object, inactive until a hit.
	/// </summary>
	static PlayerDamage HittablePlayer () {
		GameObject player = Thing ("Player", radius: 10);
		var damage = player.AddComponent<PlayerDamage> ();
		damage.playerObject = player;
		damage.playerExplosionParticle = Inactive ("Explosion", false);
		return damage;
	}

	[Fact]
	public void PlayerIsHitByARocketAndKilledByAnEnemy () {
		Round ();
		PlayerDamage damage = HittablePlayer ();
		Hit (damage.gameObject, "Rocket");
		// One rocket costs 20 percent; the explosion shows and is hidden again within 2 seconds.
		Assert.Equal (80, PlayerDamage.getPlayerPercentHP ());
		Assert.True (damage.playerExplosionParticle.activeSelf);
		Assert.Equal (0, Count ("Rocket"));
		Engine.Step (2);
		Assert.False (damage.playerExplosionParticle.activeSelf);
		Hit (damage.gameObject, "Enemy");
		// Touching an enemy kills the player outright and ends the game.
		Assert.True (damage.playerObject == null);
		Assert.True (GameplayManager.isGameOver ());
	}

	[Fact]
	public void PlayerDiesOnTheRocketAfterItsHealthReachesZero () {
		Round ();
		PlayerDamage damage = HittablePlayer ();
		// Five rockets bring the player to 0 percent without a death, and only the sixth kills,
		// unlike the Earth, whose last point ends the game on the tenth rocket.
		for (int i = 0; i < 5; i++) Hit (damage.gameObject, "Rocket");
		Assert.Equal (0, PlayerDamage.getPlayerPercentHP ());
		Assert.False (GameplayManager.isGameOver ());
		Hit (damage.gameObject, "Rocket");
		Assert.True (damage.playerObject == null);
		Assert.True (GameplayManager.isGameOver ());
	}

	[Fact]
	public void RocketsTakeTheEarthsHealthAndTheBarFollows () {
		Round ();
		GameObject earth = Thing ("Orb", radius: 1000);
		earth.AddComponent<EarthDamage> ();
		GameObject frame = Thing ();
		frame.AddComponent<RectTransform> ().rect.width = 120;
		var fill = Thing ().AddComponent<RectTransform> ();
		fill.rect.width = 100;
		var label = Thing ().AddComponent<Text> ();
		var bar = frame.AddComponent<EarthProgressBar> ();
		bar.ProgressSpeed = 50;
		Engine.Serialize (bar, "m_FillRect", fill);
		Engine.Serialize (bar, "m_AttachedText", label);
		// ProgressSpeed 50 moves the bar 50 percent a second: 50 % after one second, 100 % after
		// two, with the fill back at its width of 100.
		Engine.Step (1);
		Assert.Equal ("50 %", label.text);
		Engine.Step (1);
		Assert.Equal ("100 %", label.text);
		Assert.Equal (100, fill.rect.width);
		Assert.Equal (10, fill.rect.x);
		// A rocket costs the Earth 1 of its 10 points, leaving 90 percent, and the label catches
		// up within a second.
		Hit (earth, "Rocket");
		Assert.Equal (90, EarthDamage.getEarthPercentHP ());
		Assert.Equal (0, Count ("Rocket"));
		Engine.Step (1);
		Assert.Equal ("90 %", label.text);
		for (int i = 0; i < 8; i++) Hit (earth, "Rocket");
		Assert.False (GameplayManager.isGameOver ());
		Hit (earth, "Rocket");
		Assert.Equal (0, EarthDamage.getEarthPercentHP ());
		// Nine rockets leave 10 percent; the tenth empties it, and activateFinalCamera ends the
		// game.
		Assert.True (GameplayManager.isGameOver ());
	}

	[Fact]
	public void ARoundCountsTimeAndEndsWithResultsAndReports () {
		// Game over and a score of 7 left from before are both reset when the round starts.
		GameplayManager.setGameOver (true);
		ScoreManager.addPlayerScore (7);
		GameplayManager manager = Round ();
		Assert.False (GameplayManager.isGameOver ());
		Assert.Equal (0, ScoreManager.getPlayerScore ());
		ScoreManager.addPlayerScore (150);
		ScoreManager.addPlayerKills (2);
		Engine.Step (65);
		// 65 seconds show as 01:05, and the timer holds from activateFinalCamera on.
		Assert.Equal ("01:05", manager.timeTextField.text);
		GameplayManager.activateFinalCamera ();
		Engine.Step (5);
		Assert.Equal ("01:05", manager.timeTextField.text);
		Assert.True (manager.finalCamera.activeSelf);
		Assert.False (manager.hud.activeSelf);
		// Five seconds later the final camera and the result HUD are up and the HUD is hidden.
		Assert.True (manager.resultHud.activeSelf);
		Assert.Equal ("Time: 01:05", manager.resultHudTime.text);
		Assert.Equal ("Score: 150", manager.resultHudScore.text);
		string said = log.ToString ();
		Assert.Contains ("ReportScore 150 to YOUR_LEADERBOARD_BEST_SCORE_ID", said);
		// 65000 is the 65 seconds of play times 1000; the rockets achievement is incremented by
		// the 2 kills and the 10-minute one by 1.
		Assert.Contains ("ReportScore 65000 to YOUR_LEADERBOARD_TOTAL_PLAY_TIME_ID", said);
		Assert.Contains ("IncrementAchievement YOUR_ACHIEVEMENT_DESTROY_50_ROCKETS_ID by 2", said);
		Assert.Contains ("IncrementAchievement YOUR_ACHIEVEMENT_PLAY_10_MINUTES_ID by 1", said);
	}

	[Fact]
	public void EachRoundShowsTheAdLoadedBefore () {
		// interstitial is static and survives Engine.Reset; nulling it makes the first round find
		// no ad, say so and load one, which the second round then shows.
		typeof (GameplayManager).GetField ("interstitial", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		Round ();
		Assert.Contains ("Not loaded!", log.ToString ());
		Assert.Contains ("Ad loaded YOUR_AD_UNIT_ID", log.ToString ());
		Assert.DoesNotContain ("Ad shown", log.ToString ());
		Engine.Reset ();
		log.GetStringBuilder ().Clear ();
		Round ();
		Assert.Contains ("Ad shown YOUR_AD_UNIT_ID", log.ToString ());
		Assert.DoesNotContain ("Not loaded!", log.ToString ());
	}

	[Fact]
	public void PlayGamesSignsInAndOpensItsUIs () {
		Thing ().AddComponent<PlayGamesManager> ();
		// One step runs the manager's sign-in, which succeeds silently.
		Engine.Step (Engine.dt);
		Assert.Contains ("Authenticate silent=True: signed in", log.ToString ());
		PlayGamesManager.showAchievements ();
		PlayGamesManager.showLeaderboards ();
		Assert.Contains ("ShowAchievementsUI", log.ToString ());
		Assert.Contains ("ShowLeaderboardUI", log.ToString ());
	}

	[Fact]
	public void AfterAFailedSignInNothingIsPublished () {
		FieldInfo notLogged = typeof (PlayGamesManager).GetField ("notLogged", BindingFlags.Static | BindingFlags.NonPublic);
		// failSignIn and notLogged are statics, so finally restores both for later tests.
		try {
			PlayGamesPlatform.failSignIn = true;
			PlayGamesManager.showAchievements ();
			PlayGamesManager.publishBestScore (10);
			PlayGamesPlatform.failSignIn = false;
			PlayGamesManager.publishBestTime (10);
			PlayGamesManager.publishAchievemment ("A", 1);
			PlayGamesManager.publishAchievemment ("B");
			// Five calls make just two sign-in attempts, and after the failure nothing is shown or
			// reported, even once sign-in would work again.
			Assert.Equal (2, log.ToString ().Split ("Authenticate").Length - 1);
			Assert.DoesNotContain ("ShowAchievementsUI", log.ToString ());
			Assert.DoesNotContain ("Report", log.ToString ());
			Assert.DoesNotContain ("Increment", log.ToString ());
		} finally {
			PlayGamesPlatform.failSignIn = false;
			notLogged.SetValue (null, false);
		}
	}

	[Fact]
	public void BigExplosionIsCopiedAndGoesAfterFiveSeconds () {
		ExplosionMaker.bigExplosionParticle = Thing ("Big", prefab: true);
		ExplosionMaker.createBigExplosion (new Vector3 (1, 2, 3));
		GameObject explosion = Engine.objects.Single (o => o.tag == "Big");
		Assert.Equal (new Vector3 (1, 2, 3), explosion.transform.position);
		// The copy is destroyed five seconds after it is made: still there after 245 steps, gone
		// after 250.
		Engine.Step (4.9f);
		Assert.False (explosion == null);
		Engine.Step (0.1f);
		Assert.True (explosion == null);
	}
}
