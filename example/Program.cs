// The start: the host's part that Unity would do. It builds the game scene with the fields that the
// inspector would set, then reads input from standard input, one line a stretch of time:
// "SECONDS [NAME ...]", NAME a button held (Fire1, Jump), a key pressed (escape) or an axis
// (Horizontal=-1, Vertical=0.5). Once a simulated second it prints what the HUD shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ProgressBar;

// Builds the whole game scene and wires every script field to the objects it needs, as Unity
// would, then drives the engine from standard input. Prefabs made by Thing, Explosion and
// Projectile stay out of Engine.objects, so only the copies the scripts Instantiate from them are
// stepped. The engine advances one 0.02-second step at a time, so every 50th step overall can
// print the HUD and the result screen is printed once, on the first step it is active.
GameObject Thing (string name, string tag = "Untagged", Vector3 position = default, float radius = 0, bool prefab = false) {
	var thing = new GameObject (name, prefab) { tag = tag };
	thing.transform.position = position;
	if (radius > 0) thing.AddComponent<Collider> ().radius = radius;
	return thing;
}

// The part is placed at the owner's position plus offset before it is parented, and the parent
// setter keeps that world position, so the offset holds as the owner moves.
GameObject Part (string name, GameObject owner, Vector3 offset, bool active = true) {
	GameObject part = Thing (name, position: owner.transform.position + offset);
	part.transform.parent = owner.transform;
	part.SetActive (active);
	return part;
}

GameObject Explosion (string name) {
	GameObject explosion = Thing (name, prefab: true);
	explosion.SetActive (false);
	return explosion;
}

GameObject Projectile (string name, string tag, float radius, bool active = true) {
	GameObject projectile = Thing (name, tag, radius: radius, prefab: true);
	projectile.AddComponent<Rigidbody> ();
	projectile.SetActive (active);
	return projectile;
}

GameObject small = Explosion ("SmallExplosion"), big = Explosion ("BigExplosion"), huge = Explosion ("HugeExplosion");

// The Earth and the moon are Orbs: flying into one kills the player.
GameObject earth = Thing ("Earth", "Orb", radius: 1000);
var earthRotator = earth.AddComponent<EarthRotator> ();
earthRotator.earthRenderer = earth.AddComponent<MeshRenderer> ();
earthRotator.atmosphereRenderer = Part ("Atmosphere", earth, default).AddComponent<MeshRenderer> ();
earth.AddComponent<EarthDamage> ();

GameObject moon = Thing ("Moon", "Orb", new Vector3 (6000, 1500, 0), 300);
var moonRotator = moon.AddComponent<MoonRotator> ();
moonRotator.earth = earth;
// JobTests.MoonOrbitsTheEarth turns the moon a quarter orbit in one second at 90, so 2 is a full
// orbit in about 180 seconds.
moonRotator.rotationSpeed = 2;
var moonDamage = moon.AddComponent<MoonDamage> ();
(moonDamage.explosionHugeParticle, moonDamage.explosionBigParticle, moonDamage.explosionSmallParticle) = (huge, big, small);

GameObject player = Thing ("Player", "Player", new Vector3 (0, 0, 3000), 20);
var controller = player.AddComponent<PlayerController> ();
controller.playerRigidbody = player.AddComponent<Rigidbody> ();
controller.sun = Thing ("Sun");
controller.turboFlame = Part ("TurboFlame", player, new Vector3 (0, 0, -20), false);
controller.bulletSpawnPosition = Part ("BulletSpawn", player, new Vector3 (0, 0, 30));
controller.bulletPrefab = Projectile ("Bullet", "Bullet", 10, false);
var playerDamage = player.AddComponent<PlayerDamage> ();
playerDamage.playerObject = player;
playerDamage.playerCamera = Part ("PlayerCamera", player, new Vector3 (0, 10, -50));
playerDamage.playerExplosionParticle = Part ("PlayerExplosion", player, default, false);

GameObject enemy = Thing ("Enemy", "Enemy", radius: 250, prefab: true);
enemy.AddComponent<Rigidbody> ();
var enemyController = enemy.AddComponent<EnemyController> ();
enemyController.rocketPrefab = Projectile ("Rocket", "Rocket", 10);
enemyController.fastRocketPrefab = Projectile ("FastRocket", "Rocket", 10);
(enemyController.earth, enemyController.player) = (earth, player);
var enemyDamage = enemy.AddComponent<EnemyDamage> ();
(enemyDamage.explosionBigParticle, enemyDamage.explosionSmallParticle) = (big, small);
var enemyLight = enemy.AddComponent<EnemyLight> ();
enemyLight.holo = enemy.AddComponent<Light> ();
enemyLight.player = player;
// Deactivated only after all its scripts are added; Instantiate gives each spawned enemy this same
// active state.
enemy.SetActive (false);

var spawner = Thing ("EnemySpawner").AddComponent<EnemySpawner> ();
(spawner.enemyPrefab, spawner.earth) = (enemy, earth);

Thing ("PlayGamesManager").AddComponent<PlayGamesManager> ();
var gameplay = Thing ("GameplayManager").AddComponent<GameplayManager> ();
gameplay.hud = Thing ("Hud");
gameplay.timeTextField = Part ("TimeText", gameplay.hud, default).AddComponent<Text> ();
gameplay.finalCamera = Thing ("FinalCamera");
gameplay.finalCamera.SetActive (false);
gameplay.resultHud = Thing ("ResultHud");
gameplay.resultHud.SetActive (false);
gameplay.resultHudTime = Part ("ResultTime", gameplay.resultHud, default).AddComponent<InstantGuiElement> ();
gameplay.resultHudScore = Part ("ResultScore", gameplay.resultHud, default).AddComponent<InstantGuiElement> ();

GameObject barFrame = Part ("EarthBar", gameplay.hud, default);
barFrame.AddComponent<RectTransform> ().rect.width = 320;
var fill = Part ("Fill", barFrame, default).AddComponent<RectTransform> ();
fill.rect.width = 300;
var bar = barFrame.AddComponent<EarthProgressBar> ();
// In JobTests a speed of 50 fills the bar to 50 % in one second and to 100 % in two, so 100
// reaches full in one second.
bar.ProgressSpeed = 100;
Text barLabel = Part ("Label", barFrame, default).AddComponent<Text> ();
// m_FillRect and m_AttachedText are private fields and are set by reflection, as the inspector
// would set them; OnCompleteMethods gets an event with no listeners.
Engine.Serialize (bar, "m_FillRect", fill);
Engine.Serialize (bar, "m_AttachedText", barLabel);
Engine.Serialize (bar, "OnCompleteMethods", new ProgressBar.Utils.OnCompleteEvent ());

// perSecond is round(1 / 0.02) = 50 steps.
int ticks = 0, perSecond = (int) Math.Round (1 / Engine.dt);
bool resultShown = false;
string line;
while (Engine.running && (line = Console.ReadLine ()) != null) {
	string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
	// A blank line runs no steps and leaves the held input as it was.
	if (words.Length == 0) continue;
	// Each line replaces all the input, so nothing stays held from the line before.
	Input.held.Clear ();
	Input.axes.Clear ();
	foreach (string word in words.Skip (1)) {
		string[] axis = word.Split ('=');
		// Exactly one '=' makes an axis, parsed with the invariant culture so 0.5 reads the same
		// in any locale; anything else, such as a=b=c, counts as a held name.
		if (axis.Length == 2) Input.axes[axis[0]] = float.Parse (axis[1], CultureInfo.InvariantCulture);
		else Input.held.Add (word);
	}
	// Seconds become whole steps, e.g. 1.5 gives 75 and 0.01 rounds to 0; stepping one at a time
	// lets the checks below run between steps, and the loop stops as soon as a script ends the
	// engine.
	for (int n = (int) Math.Round (float.Parse (words[0], CultureInfo.InvariantCulture) / Engine.dt); n > 0 && Engine.running; n--) {
		Engine.Step (Engine.dt);
		// ticks runs on across lines, so reports fall every 50 steps in all, not every 50 steps of
		// each line; a null timer text before its first update prints as 00:00.
		if (++ticks % perSecond == 0 && gameplay.hud.activeSelf) {
			Console.WriteLine ("[" + (gameplay.timeTextField.text ?? "00:00") + "] Earth " + barLabel.text
				+ " | score " + ScoreManager.getPlayerScore () + " | kills " + ScoreManager.getPlayerKills ()
				+ " | player " + PlayerDamage.getPlayerPercentHP () + " % | enemies " + Engine.objects.Count (o => o.tag == "Enemy"));
		}
		// resultShown keeps the result to one print while the result HUD stays active.
		if (gameplay.resultHud.activeSelf && !resultShown) {
			resultShown = true;
			Console.WriteLine ("Result: " + gameplay.resultHudTime.text + " | " + gameplay.resultHudScore.text);
		}
	}
}
