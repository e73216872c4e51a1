/*
 * Tests weapon components by building an arena, pressing virtual buttons and keys through Input,
 * advancing frames, and checking the projectiles, health, heat, sounds and visuals that result.
 * Run is the shared frame loop. Each frame it scans for projectileDealDamage objects not seen
 * before and appends them to shots, from and at. Held, Two or Arena.Build must run first because
 * they set arena. Every test ends by asserting that Engine.Errors is empty.
 */
using UnityEngine;
using Xunit;

public class WeaponTests : SceneTest {
	Arena arena;
	/// <summary>
	/// shots, from and at are parallel lists: index i holds the i-th projectile found, its position
	/// when first found, and the value of frame at that moment.
	/// </summary>
	readonly List<projectileDealDamage> shots = new List<projectileDealDamage>();
	readonly List<Vector3> from = new List<Vector3>();
	readonly List<int> at = new List<int>();
	/// <summary>
	/// Counts only frames advanced through Run, not frames advanced by direct Frames calls.
	/// </summary>
	int frame;

	// Runs frames (until the condition holds), noting each new projectile, where and when it appeared.
	void Run(int limit, System.Func<bool> until = null) {
		// The condition is checked before each frame, so Run does nothing if it already holds.
		// limit caps the wait, and Run(1) always advances exactly one frame.
		for (int i = 0; i < limit && !(until?.Invoke() ?? false); i++) {
			Frames(1);
			frame++;
			// Only projectiles alive at the scan are recorded, and each is added once because of
			// the Contains check.
			foreach (var p in Object.FindObjectsOfType<projectileDealDamage>())
				if (!shots.Contains(p)) { shots.Add(p); from.Add(p.transform.position); at.Add(frame); }
		}
	}

	/// <summary>
	/// Builds a two-player arena, presses ItemPickup for one frame, and waits up to 10 frames for
	/// player 0's inventory to hold an item before returning that item's weapon.
	/// </summary>
	BG_ProjectileWeapon Held() {
		arena = Two();
		var inventory = arena.players[0].GetComponent<BG_Inventory>();
		Frames(2);
		Input.SetButton("ItemPickup", true);
		Frames(1);
		Input.SetButton("ItemPickup", false);
		Assert.True(Match.FramesUntil(() => inventory.getItem(false) != null, 10));
		return inventory.getItem(false).GetComponent<BG_ProjectileWeapon>();
	}

	/// <summary>
	/// Sums the absolute differences of the four channels, which tolerates float rounding such as
	/// 0.2f stored inexactly.
	/// </summary>
	static bool Near(Color a, Color b) => Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) + Mathf.Abs(a.a - b.a) < 1e-4f;

	[Fact]
	public void HeldWeaponFiresTintedProjectilesThatHitTheOtherPlayer() {
		BG_ProjectileWeapon gun = Held();
		var victim = arena.players[1].GetComponent<playerLife>();
		arena.players[0].GetComponent<CharacterController>().radius = 1;	// the tube inside the shooter
		Input.SetButton("Fire1", true);
		// Stops on the first frame a shot exists, so from[0] is its spawn point.
		Run(60, () => shots.Count > 0);
		projectileDealDamage shot = shots[0];
		Transform tube = gun.spawnPositions[0];
		Assert.Equal("Boolet(Clone)", shot.name);
		Assert.True(from[0] == tube.position);
		// The launch velocity must be the tube's forward direction times a speed of 60.
		Assert.True((shot.GetComponent<Rigidbody>().velocity - tube.forward * 60).magnitude < 1e-3f);
		Assert.Equal(0, shot.parentIndex);
		Assert.Equal(Color.red, shot.GetComponent<ProjectileScript>().myColor);
		Assert.Equal(Color.red, shot.GetComponentInChildren<Light>().color);
		Assert.True(Near(new Color(1, 0.2f, 0.2f), shot.GetComponentInChildren<ParticleSystem>().startColor));
		Assert.True(Near(new Color(0.5f, 0, 0, 0.5f), shot.GetComponentInChildren<TrailRenderer>().material.GetColor("_TintColor")));
		// Two hits take the victim from 100 to 75 and then to 50, so each shot deals 25, and the
		// shooter stays at 100.
		Run(60, () => victim.currenthealth < 100);
		Assert.True(shot.transform.position.z > 5);
		Assert.Equal(75, victim.currenthealth);
		Run(60, () => victim.currenthealth < 75);
		Assert.Equal(50, victim.currenthealth);
		Assert.Equal(100, arena.players[0].GetComponent<playerLife>().currenthealth);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeatCoolsByItsLevelAndOverheatingLocksFireUntilCooled() {
		BG_ProjectileWeapon gun = Held();
		var glow = gun.glowProp.GetComponent<Animator>();
		var audio = gun.GetComponent<AudioSource>();
		gun.heat = 50;
		Frames(1);
		// At heat 50 one frame removes 20/60, and at heat 30 it removes 12.5/60, so the cooling
		// rate depends on the heat level. A frame is taken as 1/60 s. The cooling float then reads
		// (heat - 10) / 40.
		Assert.Equal(50 - 20f / 60, gun.heat, 3);
		Assert.Equal((gun.heat - 10) / 40, glow.GetFloat("cooling"), 4);
		gun.heat = 30;
		Frames(1);
		Assert.Equal(30 - 12.5f / 60, gun.heat, 3);
		gun.heat = 0.01f;
		Frames(1);
		// A tiny remainder ends at exactly 0 and does not go negative.
		Assert.Equal(0, gun.heat);

		Input.SetButton("Fire1", true);
		Run(600, () => glow.GetBool("overheat"));
		Assert.True(gun.heatPercent() > 1);
		Assert.Equal("Overheat", audio.played.Last().name);
		int fired = shots.Count;
		// With Fire1 still held and overheat set, 120 frames add no shots and cooling stays pinned
		// at 1.
		Run(120);
		Assert.Equal(fired, shots.Count);
		Assert.Equal(1, glow.GetFloat("cooling"));
		// The lock clears only once heat is at or below 0, and the Ready clip plays. Firing then
		// resumes within 30 frames.
		Run(600, () => !glow.GetBool("overheat"));
		Assert.True(gun.heat <= 0);
		Assert.Equal("Ready", audio.played.Last().name);
		Run(30);
		Assert.True(shots.Count > fired);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BurstsWaitForReleaseAndTheirDelayAndAForcedSalvoFinishesItself() {
		BG_ProjectileWeapon gun = Held();
		gun.burstCount = 3;
		gun.burstDelay = 0.5f;
		Input.SetButton("Fire1", true);
		Run(120, () => shots.Count == 3);
		Input.SetButton("Fire1", false);
		// One released frame lets the next press start a new burst.
		Run(1);
		Input.SetButton("Fire1", true);
		Run(120, () => shots.Count == 4);
		// At 60 frames per second, 0.7 s is 42 frames, which the range 41 to 44 brackets.
		Assert.InRange(at[3] - at[2], 41, 44);	// 0.2 s + 0.5 s
		// Holding the button for 120 more frames yields only 6 shots, so a burst stops at
		// burstCount until Fire1 is released.
		Run(120);
		Assert.Equal(6, shots.Count);
		// Two shot intervals of 12 frames (0.2 s each) give about 24 frames from the fourth shot
		// to the sixth.
		Assert.InRange(at[5] - at[3], 24, 26);
		// With forceSalvo set, a one-frame tap followed by release still fires all 3 shots of the
		// burst, for 9 in total.
		gun.forceSalvo = true;
		Input.SetButton("Fire1", false);
		Run(1);
		Input.SetButton("Fire1", true);
		Run(1);
		Input.SetButton("Fire1", false);
		Run(120);
		Assert.Equal(9, shots.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShotsLeaveTheTubesInTurnWithPooledMuzzleFlashes() {
		BG_ProjectileWeapon gun = Held();
		Transform first = gun.spawnPositions[0], second = Make("Tube2", gun.gameObject, new Vector3(0.2f, 0, 0.4f)).transform;
		gun.spawnPositions = new[] { first, second };
		Input.SetButton("Fire1", true);
		Run(120, () => shots.Count == 4);
		// Shots alternate between the tubes: first, second, first, second.
		Assert.True(from[0] == first.position && from[1] == second.position && from[2] == first.position && from[3] == second.position);
		var flashes = Object.FindObjectsOfType<ParticleSystem>(true).Where(p => p.name == "MuzzleFlash(Clone)").ToList();
		// Four shots leave only three flash objects, all active, so flashes are reused. Exactly
		// one flash holds two particles, and it sits at the second tube.
		Assert.Equal(3, flashes.Count);
		Assert.All(flashes, f => Assert.True(f.gameObject.activeSelf));
		Assert.True(flashes.Single(f => f.particleCount == 2).transform.position == second.position);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnemyWeaponFiresUntintedProjectilesOnTheShootMessage() {
		arena = Arena.Build();
		// The bot faces +z with identity rotation, so its tube at z 0.6 points at the drone 4
		// units ahead.
		GameObject bot = Make("Bot", null, new Vector3(10, 1, 0));
		bot.AddComponent<BG_WeaponAcuation>();
		var ai = bot.AddComponent<BG_AIshoot>();
		ai.projectile = arena.projectilePrefab;
		ai.muzzleFlash = arena.muzzleFlashPrefab;
		ai.spawnPositions = new[] { Make("Tube", bot, new Vector3(0, 0, 0.6f)).transform };
		ai.rateOfFire = 600;
		ai.speed = 30;
		ai.damage = 10;
		GameObject drone = Make("Drone", null, new Vector3(10, 1, 4));
		drone.AddComponent<BoxCollider>();
		var stats = drone.AddComponent<BG_Stats>();
		stats.currentHealth = 50;
		stats.isAlive = true;
		Frames(1);
		// Twelve shoot messages, one per frame, yield 2 shots: 600 rounds per minute is 0.1 s, or
		// 6 frames, between shots.
		for (int i = 0; i < 12; i++) {
			bot.BroadcastMessage("shoot");
			Run(1);
		}
		Assert.Equal(2, shots.Count);
		// Enemy shots carry parentIndex -1 and the default color, and their light stays white.
		Assert.Equal(-1, shots[0].parentIndex);
		Assert.Equal(default(Color), shots[0].GetComponent<ProjectileScript>().myColor);
		Assert.Equal(Color.white, shots[0].GetComponentInChildren<Light>().color);
		Run(20);
		// Both 10-damage shots hit, taking the drone from 50 to 30.
		Assert.Equal(30, stats.currentHealth);
		(ai.burstCount, ai.burstDelay, ai.forceSalvo) = (2, 0.1f, true);
		for (int burst = 0; burst < 2; burst++) {	// each shoot message starts a burst that fires itself out
			bot.BroadcastMessage("shoot");
			Run(30);
		}
		// Two messages, each firing out a burst of 2, add 4 shots to the earlier 2.
		Assert.Equal(6, shots.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StandAloneGunFiresWhileItsKeyIsHeld() {
		arena = Two();
		GameObject red = arena.players[0];
		var gun = red.AddComponent<ShootWhenClickNonNetwork>();
		gun.projectile = arena.projectilePrefab;
		gun.muzzleFlash = arena.muzzleFlashPrefab;
		// The component is added directly to the player, so it is not a held item and fires on
		// keyToFire.
		gun.spawnPositions = new[] { red.GetComponent<SetupLocalPlayer>().rightHandItemTarget.transform };
		gun.keyToFire = KeyCode.Mouse0;
		gun.rateOfFire = 300;
		gun.speed = 60;
		gun.damage = 20;
		gun.bloomMax = 0.2f;
		gun.glowProp = Make("Glow", red);
		var glow = gun.glowProp.AddComponent<MeshRenderer>();
		Run(30);
		Assert.Empty(shots);
		Input.SetKey(KeyCode.Mouse0, true);
		// 300 rounds per minute is 12 frames per shot, so holding the key for 30 frames fires 2 or
		// 3 shots depending on phase.
		Run(30);
		Input.SetKey(KeyCode.Mouse0, false);
		int fired = shots.Count;
		Assert.InRange(fired, 2, 3);
		Run(60);
		// No shots follow once the key is released.
		Assert.Equal(fired, shots.Count);
		Assert.Equal(0, shots[0].parentIndex);
		// Each shot deals 20 damage to player 1, while each leaves one muzzle flash under the
		// shooter.
		Assert.Equal(100 - 20 * fired, arena.players[1].GetComponent<playerLife>().currenthealth);
		Assert.Equal(fired, red.GetComponentsInChildren<ParticleSystem>().Count(p => p.name == "MuzzleFlash(Clone)"));
		Assert.NotEqual(Color.black, glow.material.GetColor("_EmissionColor"));
		Assert.Empty(Engine.Errors);
	}

	// A shot as the guns fire it: along +z, at their speed, with splash 5 within radius.
	void Fire(Vector3 tube, float radius) =>
		arena.players[0].GetComponent<BG_WeaponAcuation>().CmdFireBoolet(arena.projectilePrefab.name, tube, Quaternion.identity, 1000, 10, 5, radius);

	/// <summary>
	/// Builds a box target with a targetDummy at 100 health. Its AudioSource.played list shows
	/// which hit and splash sounds it received.
	/// </summary>
	GameObject Target(Vector3 position) {
		GameObject t = Make("Target", null, position);
		t.AddComponent<BoxCollider>();
		t.AddComponent<AudioSource>();
		var dummy = t.AddComponent<targetDummy>();
		dummy.startingHealth = 100;
		dummy.canSeeTarget = true;
		return t;
	}

	[Fact]
	public void AHitDamagesTheFirstMatchOnlyAndSplashesWithinItsRadius() {
		arena = Two();
		GameObject wall = Target(new Vector3(10, 1, 2));
		arena.players[1].transform.position = new Vector3(12, 0, 2);	// beside the hit, out of the shot's way
		GameObject both = Target(new Vector3(20, 1, 2));
		var stats = both.AddComponent<BG_Stats>();
		stats.currentHealth = 50;
		Frames(1);
		// The shot starts one unit before the wall. Player 1 stands 2 units from the hit, inside
		// radius 3, and takes only the splash of 5.
		Fire(new Vector3(10, 1, 1), 3);
		// Radius 0 gives no splash. A target holding both targetDummy and BG_Stats takes the 10
		// damage only through BG_Stats, and its dummy plays no sound.
		Fire(new Vector3(20, 1, 1), 0);
		Frames(20);
		Assert.Equal(2, wall.GetComponent<AudioSource>().played.Count);	// hit and splash
		Assert.Equal(95, arena.players[1].GetComponent<playerLife>().currenthealth);
		Assert.Equal(100, arena.players[0].GetComponent<playerLife>().currenthealth);
		Assert.Equal(40, stats.currentHealth);
		Assert.Empty(both.GetComponent<AudioSource>().played);
		UnityEngine.Networking.NetworkServer.active = false;	// a client's copy of the shot deals no damage
		Fire(new Vector3(20, 1, 1), 0);
		Frames(20);
		// Health is unchanged at 40.
		Assert.Equal(40, stats.currentHealth);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RocketThrustsForwardWhileBoostLasts() {
		GameObject rocket = Make("Rocket");
		// A 90 degree yaw turns the rocket's forward to +x.
		rocket.transform.rotation = Quaternion.Euler(0, 90, 0);
		var body = rocket.AddComponent<Rigidbody>();
		body.useGravity = false;
		var boost = rocket.AddComponent<rocketSpeedUp>();
		boost.boostTime = 0.5f;
		boost.initialThrust = 10;
		boost.endingThrust = 20;
		Frames(1);
		// After one frame the velocity is 15/60 along x, which lies between initialThrust and
		// endingThrust.
		Assert.True(body.velocity == new Vector3(15f / 60, 0, 0));
		Frames(40);
		Vector3 final = body.velocity;
		Frames(10);
		// After 41 frames the 0.5 s boost (30 frames) is over, so the velocity stays constant at
		// above 0.25.
		Assert.True(body.velocity == final && final.x > 0.25f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ZoomNarrowsTheMainCameraOnSecondaryFire() {
		BG_ProjectileWeapon gun = Held();
		gun.gameObject.AddComponent<BG_SecondaryFire_Zoom>();
		Frames(1);
		// The camera starts at 60. Holding Fire2 halves this to 30, and releasing it restores 60.
		// Each change is given two frames to apply.
		Assert.Equal(60, Camera.main.fieldOfView);
		Input.SetButton("Fire2", true);
		Frames(2);
		Assert.Equal(30, Camera.main.fieldOfView);
		Input.SetButton("Fire2", false);
		Frames(2);
		Assert.Equal(60, Camera.main.fieldOfView);
		Assert.Empty(Engine.Errors);
	}
}
