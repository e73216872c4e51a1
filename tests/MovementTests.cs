/*
 * Exercises movement abilities, bots, target dummies, animator driving, wing and IK control, and
 * simple scene movers on arenas or hand-built objects. Positions and animator values are read
 * after fixed frame counts, so each range in an assertion reflects a speed or duration. Input axes
 * and buttons stay set until changed, so later steps inherit earlier input.
 */
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class MovementTests : SceneTest {
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
	static Vector3 At(Component c) => c.transform.position;
	/// <summary>
	/// Counts live projectiles, so a count that does not change means nothing was fired.
	/// </summary>
	static int Shots() => Object.FindObjectsOfType<projectileDealDamage>().Length;
	static void Wall(Vector3 at, Vector3 size) => Make("Wall", null, at).AddComponent<BoxCollider>().size = size;

	[Fact]
	public void JumpFliesUntilFlyTimeRunsOut() {
		var p = Two().players[0].GetComponent<CharacterController>();
		var wing = p.GetComponentInChildren<BG_Ability_WingBasic>();
		var fpc = p.GetComponent<FirstPersonController>();
		// Two frames let the players settle before moving one.
		Frames(2);
		// Starting 6 units up gives room to fly before landing.
		p.transform.position = V(20, 6, 0);
		Input.SetAxis("Vertical", 1);
		Frames(1);
		Input.SetButton("Jump", true);
		Frames(1);
		// 60 frames of flight cover 12–14 units along z, about 13 units a second, with gravity
		// off.
		float z = At(p).z;
		Frames(60);
		Assert.False(fpc.useGravity);
		Assert.InRange(At(p).z - z, 12, 14);
		// Gravity comes back once flyCurrent reaches about 2, the fly time.
		Assert.True(Match.FramesUntil(() => fpc.useGravity, 65));
		Assert.InRange(wing.flyCurrent, 1.95f, 2.02f);
		// After landing, flyCurrent resets to 0 within 60 frames.
		Assert.True(Match.FramesUntil(() => p.isGrounded, 120));
		Frames(60);
		Assert.Equal(0, wing.flyCurrent);
	}

	[Fact]
	public void HoverSkateAndShieldWhileHeld() {
		var p = Two().players[0].transform;
		GameObject bubble = p.GetComponentInChildren<BG_Ability_Shield>().shield;
		Frames(2);
		Assert.False(bubble.activeSelf);
		// A wall 8 units ahead, used at the end to trigger the collision log.
		Wall(V(20, 1, 8), V(4, 2, 0.2f));
		p.position = V(20, 0, 0);
		Input.SetAxis("Vertical", 1);
		// The shield bubble shows only while Ability3 is held.
		Input.SetButton("Ability3", true);
		Frames(2);
		Assert.True(bubble.activeSelf);
		Input.SetButton("Ability2", true);
		Frames(1);
		// With the vertical axis at 0, skating still moves the player 2.4–2.6 units in 30 frames,
		// about 5 units a second.
		Input.SetAxis("Vertical", 0);
		float z = p.position.z;
		Frames(30);
		Assert.InRange(p.position.z - z, 2.4f, 2.6f);
		Input.SetButton("Ability2", false);
		Input.SetButton("Ability3", false);
		z = p.position.z;
		Frames(30);
		// Releasing Ability2 stops the motion at once.
		Assert.Equal(z, p.position.z);
		Assert.False(bubble.activeSelf);
		Input.SetAxis("Vertical", 1);
		// Walking forward into the wall logs "Collision!".
		Assert.Contains("Collision!", Logged(() => Frames(90)));
	}

	[Fact]
	public void DashOnlyRemoteAndIndexChecked() {
		Arena a = Two();
		Transform local = a.players[0].transform, remote = a.players[1].transform;
		Input.SetAxis("Vertical", 1);
		Input.SetButton("Ability1", true);
		// Holding Ability1 does not dash the local player: z stays below 1.
		Frames(4);
		Assert.True(local.position.z < 1);
		remote.GetComponent<CharacterController>().Move(V(0.05f, 0, 0));
		Frames(1);
		// Calls the non-public CmdUseAbility by reflection with (index, true).
		void Use(int n) => typeof(BG_Inventory).GetMethod("CmdUseAbility", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(remote.GetComponent<BG_Inventory>(), new object[] { n, true });
		Use(1);
		// Ability 1 puts the remote player at x 5–5.1, about 5 units from the 0.05 nudge.
		Assert.InRange(remote.position.x, 5, 5.1f);
		// Indices 4 and -1 are out of range and must add no errors.
		Use(4);
		Use(-1);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Builds a bot at z with a fast-firing gun, a tube 0.6 ahead, and an agent speed of 1.
	/// </summary>
	static BG_FoeBot Bot(Arena a, float z) {
		GameObject g = Make("Bot", null, V(0, 0, z));
		var bot = g.AddComponent<BG_FoeBot>();
		bot.deathEffect = Engine.MakePrefab(Make("Boom"));
		g.AddComponent<BG_WeaponAcuation>();
		var gun = g.AddComponent<BG_AIshoot>();
		(gun.projectile, gun.muzzleFlash, gun.rateOfFire, gun.damage) = (a.projectilePrefab, a.muzzleFlashPrefab, 120, 10);
		gun.spawnPositions = new[] { Make("Tube", g, V(0, 1, 0.6f)).transform };
		g.GetComponent<NavMeshAgent>().speed = 1;
		return bot;
	}

	[Fact]
	public void BotHuntsUntilWalledAndDies() {
		Arena a = Two();
		BG_FoeBot bot = Bot(a, -5);
		bot.transform.rotation = Quaternion.Euler(0, 180, 0); // facing away: it turns as it walks
		var anim = bot.GetComponent<Animator>();
		var stats = bot.GetComponent<BG_Stats>();
		(stats.maximumHealth, stats.currentHealth, stats.isAlive, stats.respawnTimeBase) = (10, 10, true, 1);
		// Turning first, the bot covers only about half a unit in 90 frames.
		Frames(90);
		Assert.InRange(At(bot).z, -4.6f, -4.4f);
		Assert.True(!anim.GetBool("idle") && anim.GetFloat("Forward") > 0.9f);
		// The bot hurts the local player within 30 frames.
		Assert.True(Match.FramesUntil(() => a.players[0].GetComponent<playerLife>().currenthealth < 100, 30));
		// A wall between them blocks line of sight, and no new shots appear for 60 frames.
		Wall(V(0, 0, -2), V(4, 4, 0.2f));
		int shots = Shots();
		Frames(60);
		Assert.Equal(shots, Shots());
		// 20 damage against 10 health kills the bot.
		stats.TakeDamage(20, 0);
		Vector3 at = At(bot);
		Frames(30);
		// Once dead it is idle, does not move, and its death effect appears 1 unit above it.
		Assert.True(anim.GetBool("dead") && anim.GetBool("idle"));
		Assert.Equal(at, At(bot));
		GameObject boom = GameObject.Find("Boom(Clone)");
		Assert.Equal(at + Vector3.up, boom.transform.position);
		// About 61 frames after death (respawnTimeBase 1) it is alive again at a spawn point.
		Frames(31);
		Assert.False(anim.GetBool("dead"));
		Assert.Contains(a.spawnPoints, s => s.transform.position == At(bot));
		// The death effect is gone within 240 more frames.
		Frames(240);
		Assert.False(boom);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BotTargetLockAndClientBranch() {
		Arena a = Two();
		BG_FoeBot bot = Bot(a, -15);
		var agent = bot.GetComponent<NavMeshAgent>();
		// Speed 0 means only Warp moves the bot.
		agent.speed = 0;
		Frames(90);
		// Never acquired at -15. Once acquired at -5 the lock holds at -19, but at -22 it is lost.
		Assert.Null(bot.interactTarget);
		foreach (float z in new[] { -5f, -19 }) {
			agent.Warp(V(0, 0, z));
			Frames(60);
			Assert.Equal(a.players[0], bot.interactTarget);
		}
		agent.Warp(V(0, 0, -22));
		Frames(60);
		Assert.Null(bot.interactTarget);
		// With the server inactive, a new bot's agent is disabled and the bot stays at its start.
		UnityEngine.Networking.NetworkServer.active = false;
		BG_FoeBot client = Bot(a, -5);
		Frames(120);
		Assert.False(client.GetComponent<NavMeshAgent>().enabled);
		Assert.Equal(V(0, 0, -5), At(client));
	}

	/// <summary>
	/// Dummy with 50 health and 2 lives that fires bursts of 3 with 0.5 s between bursts.
	/// </summary>
	static targetDummy Dummy(Arena a, float x, float z) {
		GameObject g = Make("Dummy", null, V(x, 1, z));
		g.AddComponent<AudioSource>();
		var d = g.AddComponent<targetDummy>();
		(d.startingHealth, d.lives, d.timeUntilBored) = (50, 2, 1);
		var gun = Make("Gun", g).AddComponent<targetDummyShoot>();
		gun.gameObject.AddComponent<MeshRenderer>();
		(gun.projectile, gun.muzzleFlash, gun.spawnPosition) = (a.projectilePrefab, a.muzzleFlashPrefab, Make("Muzzle", g, V(0, 0, 0.5f)));
		(gun.rateOfFire, gun.speed, gun.burstCount, gun.burstDelay) = (600, 12000, 3, 0.5f);
		gun.bloomMin = gun.bloomMax = gun.maxCOF = 1;
		return d;
	}

	[Fact]
	public void DummyLivesAndMonitor() {
		Arena a = Two();
		targetDummy d = Dummy(a, 10, -10), e = Dummy(a, -10, -10);
		var text = Make("Monitor").AddComponent<UnityEngine.UI.Text>();
		text.gameObject.AddComponent<targetsMonitor>();
		Frames(1);
		// 30 damage plays one hit sound and costs no life.
		d.TakeDamage(30, 0);
		Assert.Equal(2, d.lives);
		Assert.Single(d.GetComponent<AudioSource>().played);
		// Another 30 reaches 60 ≥ 50: a life is lost and the dummy warps to a spawn point.
		d.TakeDamage(30, 0);
		Assert.Contains(a.spawnPoints, s => s.transform.position == At(d));
		// 49 leaves it alive, and 1 more takes its last life; it is deactivated and the monitor
		// reads 1 of 2 left.
		d.TakeDamage(49, 0);
		Assert.True(d.isAlive);
		d.TakeDamage(1, 0);
		Frames(1);
		Assert.False(d.gameObject.activeSelf);
		Assert.Equal("Targets: 1\\2", text.text);
		e.TakeDamage(50, 0);
		e.TakeDamage(50, 0);
		Frames(1);
		Assert.StartsWith("All targets destroyed!", text.text);
		// Reset revives the dummy and reactivates it.
		d.Reset();
		Frames(1);
		Assert.True(d.isAlive && d.gameObject.activeSelf);
	}

	[Fact]
	public void DummyFiresAtPlayerAheadThenRetargets() {
		Arena a = Two();
		targetDummy d = Dummy(a, 10, 3);
		var gun = d.GetComponentInChildren<targetDummyShoot>();
		// One burst of 3 in 30 frames; dummy shots carry parentIndex -1.
		Frames(30);
		Assert.Equal(3, Shots());
		Assert.Equal(-1, Object.FindObjectsOfType<projectileDealDamage>()[0].parentIndex);
		Assert.True(gun.currentBloom > 0);
		Assert.NotEqual(Color.black, gun.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
		// No new burst by frame 45; the 0.5 s burst delay has passed by frame 55.
		Frames(15);
		Assert.Equal(3, Shots());
		Frames(10);
		Assert.True(Shots() > 3);
		bool Faces(int i) => Vector3.Dot(d.transform.forward, (At(a.players[i].transform) - At(d)).normalized) > 0.999f;
		gun.firingInterval = 3; // idle long past timeUntilBored, with its target in sight
		// With its target in sight it keeps facing player 0 for 150 frames, even past
		// timeUntilBored.
		Assert.False(Match.FramesUntil(() => !Faces(0), 150));
		// A wall hides player 0: firing stops, but the dummy keeps facing it.
		Wall(V(8, 1, 3), V(0.2f, 4, 20));
		int shots = Shots();
		Frames(60);
		Assert.Equal(shots, Shots());
		Assert.True(Faces(0));
		// It then turns to player 1.
		Assert.True(Match.FramesUntil(() => Faces(1), 300));
		Assert.False(Match.FramesUntil(() => !Faces(1), 30));	// bored again only after timeUntilBored
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnimatorsFollowInput() {
		Arena a = Two();
		var tester = Make("Tester").AddComponent<Animator>();
		tester.gameObject.AddComponent<animatorTester>();
		Input.SetAxis("Horizontal", 0.5f);
		// The results are Forward 0.1 and Strafe 1 from axes of 0.05 and 0.5, for the player and
		// for animatorTester alike.
		Input.SetAxis("Vertical", 0.05f);
		Input.SetButton("Sprint", true);
		Input.SetKey(KeyCode.Space, true);
		Frames(2);
		var anim = a.players[0].GetComponent<Animator>();
		foreach (Animator an in new[] { anim, tester })
			Assert.True(!an.GetBool("Idle") && an.GetBool("Sprint") && an.GetBool("Pistol") && an.GetFloat("Forward") == 0.1f && an.GetFloat("Strafe") == 1);
		Assert.True(anim.GetBool("grounded") && !anim.GetBool("Dead"));
		// Small axes count as idle; Jump sets jump, and a dead playerLife sets Dead.
		Input.SetAxis("Horizontal", 0.09f);
		Input.SetButton("Jump", true);
		a.players[0].GetComponent<playerLife>().isAlive = false;
		Frames(1);
		Assert.True(anim.GetBool("Idle") && tester.GetBool("Idle") && anim.GetBool("jump") && anim.GetBool("Dead"));
	}

	[Fact]
	public void WingsOpenWithSpeedAndIKFollows() {
		GameObject body = Make("Body", null, V(0, 5, 0)), w = Make("Wings", body);
		var cc = body.AddComponent<CharacterController>();
		var wings = w.AddComponent<Animator>();
		w.AddComponent<BG_WingControl_Velocity>();
		var dust = Make("Dust", w).AddComponent<ParticleSystem>();
		var ik = body.AddComponent<BG_IK_player>();
		var an = ik.anim = body.AddComponent<Animator>();
		Transform T(float x) => Make("T", body, V(x, 1, 1)).transform;
		(ik.headTarget, ik.leftHandIkTarget, ik.leftElbotIkHint, ik.rightHandIkTarget, ik.rightElbotIkHint) = (T(0), T(-1), T(-2), T(1), T(2));
		ik.leftIkWeight = 0.5f;
		// 0.05 per frame for 300 frames gives openness 0.75 while airborne.
		for (int i = 0; i < 300; i++) {
			cc.Move(V(0, 0, 0.05f));
			Frames(1);
		}
		Assert.Equal(0.75f, wings.GetFloat("openness"), 2);
		Assert.True(dust.isPlaying && !wings.GetBool("grounded"));
		// Dropping onto the ground sets grounded and pauses and clears the dust.
		cc.Move(V(0, -9, 0));
		Frames(1);
		Assert.True(wings.GetBool("grounded") && dust.isPaused && dust.particleCount == 0);
		// IK goals and hints follow their targets, and the left elbow hint uses leftIkWeight 0.5.
		Assert.Equal(At(ik.leftHandIkTarget), an.GetIKPosition(AvatarIKGoal.LeftHand));
		Assert.Equal(At(ik.rightElbotIkHint), an.GetIKHintPosition(AvatarIKHint.RightElbow));
		Assert.Equal(0.5f, an.GetIKHintPositionWeight(AvatarIKHint.LeftElbow));
	}

	[Fact]
	public void SceneMovers() {
		const string X = "Xbox360ControllerRightX";
		GameObject p = Make("P");
		p.tag = "Player";
		var f = Make("Follower", null, V(10, 0, 0)).AddComponent<FollowPlayer>();
		var cam = Make("Cam", null, V(0, 5, -10)).AddComponent<cameraLookAt>();
		cam.lookAt = p;
		var yaw = Make("Yaw").AddComponent<ControllerLook>();
		yaw.horizontal = true;
		var pitch = Make("Pitch").AddComponent<ControllerLook>();
		pitch.clampMax = 10;
		var slide = Make("Slide").AddComponent<moveOverTime>();
		(slide.moveX, slide.rotateX) = (2, 45);
		var swing = Make("Swing").AddComponent<moveOverTime>();
		(swing.moveX, swing.secondsXPP, swing.pingPongXPos, swing.rotateY) = (1, System.MathF.PI, true, 20);
		// A yaw axis of 0.2 turns nothing, while 1 turns the yaw 30° in 30 frames.
		Input.SetAxis(X, 0.2f);
		Input.SetAxis("Xbox360ControllerRightY", 1);
		Frames(30);
		// The swing reaches x ≈ 1 at 30 frames and is back near 0 at 60.
		Assert.InRange(At(swing).x, 1, 1.05f);
		Frames(30);
		Assert.InRange(At(swing).x, 0, 0.05f);
		Assert.Equal(20, swing.transform.rotation.eulerAngles.y, 2);
		// The follower moves from x 10 to about 6.6 in 60 frames.
		Assert.InRange(At(f).x, 6.5f, 6.7f);
		Assert.True(Vector3.Dot(cam.transform.forward, V(0, -5, 10).normalized) > 0.999f);
		Assert.Equal(2, At(slide).x, 3);
		Assert.Equal(45, slide.transform.rotation.eulerAngles.x, 2);
		Assert.Equal(Quaternion.identity, yaw.transform.rotation);
		// Pitch is held at clampMax 10.
		Assert.InRange(pitch.transform.rotation.eulerAngles.x, 10, 11.01f);
		Input.SetAxis(X, 1);
		Frames(30);
		Assert.Equal(30, yaw.transform.rotation.eulerAngles.y, 2);
	}
}
