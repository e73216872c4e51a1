/*
 * Drives a two-player arena through start-up, first/third-person swapping, death and respawn,
 * healing, kill records, the kill board and the HUD, and checks what each step leaves on the
 * players and the canvas. Most tests begin with Started(), so start-up has already run once. Each
 * test then moves time forward with Frames, presses keys through Input, and reads component state,
 * text and colours. Tests that touch match-wide state finish by checking that Engine.Errors is
 * empty.
 */
using System.Linq;
using UIWidgets;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class LifeTests : SceneTest {
	/// <summary>
	/// Builds the two-player arena and runs one frame, so start-up code has already run before any
	/// assertion reads player or canvas state.
	/// </summary>
	static Arena Started() {
		Arena a = Two();
		Frames(1);
		return a;
	}

	/// <summary>
	/// Finds a direct child of the canvas by name and reports its own active flag, not whether its
	/// parents are active.
	/// </summary>
	static bool Shown(Arena a, string name) => a.canvas.transform.Find(name).gameObject.activeSelf;

	// FP controller, probe, first camera, listener, controller, animator
	static bool[] On(GameObject p) => new[] { p.GetComponent<FirstPersonController>().enabled, p.GetComponentInChildren<ReflectionProbe>().enabled,
		p.GetComponentInChildren<Camera>().enabled, p.GetComponentInChildren<AudioListener>().enabled, p.GetComponent<CharacterController>().enabled, p.GetComponent<Animator>().enabled };

	[Fact]
	public void StartUpTurnsOnTheLocalPlayerAloneAndDressesAndColoursEveryPlayer() {
		// The local player is players[0]: every component listed in On must be enabled on it.
		Arena a = Started();
		GameObject me = a.players[0], you = a.players[1];
		SetupLocalPlayer mine = me.GetComponent<SetupLocalPlayer>(), yours = you.GetComponent<SetupLocalPlayer>();
		Assert.All(On(me), Assert.True);
		Assert.True(me.GetComponent<BG_WeaponAcuation>().enabled && me.GetComponent<NetworkAnimTest>().enabled);
		Assert.True(mine.firstPerson && !mine.thirdPersonCamera.enabled && !me.transform.Find("ThirdPersonHead").gameObject.activeSelf);
		Assert.Same(mine.rightHandTargetFP, mine.rightHandItemTarget.transform.parent);
		// On the remote player only the CharacterController and Animator stay enabled, in the
		// order On lists them; the camera, listener, probe and FP controller are off.
		Assert.Equal(new[] { false, false, false, false, true, true }, On(you));
		Assert.False(yours.firstPerson || yours.thirdPersonCamera.enabled || you.GetComponent<BG_WeaponAcuation>().enabled);
		// The HUD text is the word HEALTH, a line break, then current and maximum health split by
		// a single backslash.
		Assert.Equal("HEALTH\n100\\100", a.healthMonitorObject.GetComponent<Text>().text);
		Assert.All(a.canvas.GetComponentsInChildren<BG_MasterCanvas_ItemMonitor>(), m => Assert.Same(me, m.player));
		Assert.All(a.canvas.GetComponents<playerLifeDependantVisibility>(), v => Assert.True(v.player == me && v.enabled));
		// The remote player is also dressed and coloured blue, so start-up applies armour and
		// colour to every player and not just the local one.
		Assert.Equal("HelmetB(Clone)", you.transform.Find("Head").GetChild(0).name);
		Assert.Equal("VambraceR2(Clone)", you.transform.Find("RightArm").GetChild(0).name);
		Assert.Equal(Color.blue, you.transform.Find("Body").GetComponent<SkinnedMeshRenderer>().materials[0].GetColor("_Color"));
		Assert.Equal(Color.blue, you.transform.Find("Head").GetComponentInChildren<MeshRenderer>().material.GetColor("_EmissionColor"));
		Assert.Equal(a.players, a.matchRecord.players);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PSwapsTheLocalPlayerBetweenFirstAndThirdPerson() {
		Arena a = Started();
		SetupLocalPlayer mine = a.players[0].GetComponent<SetupLocalPlayer>(), yours = a.players[1].GetComponent<SetupLocalPlayer>();
		// Holding P for one frame is enough to switch the local player to third person; the remote
		// player stays untouched.
		Input.SetKey(KeyCode.P, true);
		Frames(1);
		Assert.True(!mine.firstPerson && mine.thirdPersonCamera.enabled && !mine.firstPersonCamera.enabled);
		Assert.Same(mine.leftHandTargetTP, mine.leftHandItemTarget.transform.parent);
		// The left-hand item is reparented under the third-person target and also moved onto its
		// position.
		Assert.Equal(mine.leftHandTargetTP.position, mine.leftHandItemTarget.transform.position);
		Assert.True(mine.disableForFirstPerson[0].activeSelf && !mine.disableForThirdPerson[0].activeSelf);
		Assert.False(yours.firstPerson || yours.thirdPersonCamera.enabled);
		// P is released for a frame before the second press, so the switch back to first person
		// comes from a new press and not from the key staying down.
		Input.SetKey(KeyCode.P, false);
		Frames(1);
		Input.SetKey(KeyCode.P, true);
		Frames(1);
		Assert.True(mine.firstPerson && mine.firstPersonCamera.enabled && !mine.disableForFirstPerson[0].activeSelf);
		// The six indices go in the order helmet, cuirass, hips, greaves, wings, vambraces, as the
		// next assertion reads them back.
		yours.RpcArmorSetSet(new[] { 1, 2, 3, 4, 5, 6 });
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, new[] { yours.helmetsIndex, yours.cuirassIndex, yours.hipsIndex, yours.greavesIndex, yours.wingsIndex, yours.vambracesIndex });
	}

	[Fact]
	public void HoldingEndKillsTheLocalPlayerOnceAndFiveSecondsLaterItIsBack() {
		Arena a = Started();
		GameObject me = a.players[0], you = a.players[1];
		var life = me.GetComponent<playerLife>();
		// Moves the local player off its spawn point, so the later position check proves that the
		// respawn warped it.
		me.transform.position = new Vector3(3, 0, 3);
		Input.SetKey(KeyCode.End, true);
		Frames(1);
		// The first frame with End held costs 5 health (100 to 95) and plays the Hit clip.
		Assert.Equal(95, life.currenthealth);
		Assert.Equal("Hit", me.GetComponent<AudioSource>().played[0].name);
		Assert.True(Match.FramesUntil(() => !life.isAlive, 30));
		// Killing the remote player as well makes two kill-feed entries and leaves both players'
		// components switched off.
		you.GetComponent<playerLife>().TakeDamage(100, 0);
		Frames(30);
		Input.SetKey(KeyCode.End, false);
		// End stays held for 30 more frames, yet health stops at 0 and deaths stays at 1, so a
		// dead player takes no more damage and is not counted twice.
		Assert.Equal(0, life.currenthealth);
		Assert.Equal(1, me.GetComponent<SetupLocalPlayer>().deaths);
		Assert.Equal(2, Match.KillFeed(a).Count);
		Assert.All(On(me), Assert.False);
		Assert.All(On(you), Assert.False);
		// Still dead after four seconds, alive within the next 30 frames: the respawn comes about
		// five seconds after death.
		Frames(4 * 60);
		Assert.False(life.isAlive);
		Assert.True(Match.FramesUntil(() => life.isAlive, 30));
		Frames(1);
		Assert.Equal(100, life.currenthealth);
		Assert.Contains(a.spawnPoints, p => p.transform.position == me.transform.position);
		Assert.All(On(me), Assert.True);
		Assert.Equal(new[] { false, false, false, false, true, true }, On(you));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void APickupWithinOneUnitHealsThePlayerUpToTheOverhealCapAndGoes() {
		Arena a = Started();
		var life = a.players[1].GetComponent<playerLife>();
		// Two pickups at z 7.3 and 9, each healing 30 with a 1.25 overheal factor; the assertions
		// show that only the one at 7.3 is taken.
		var heals = new[] { 7.3f, 9f }.Select(z => {
			GameObject h = Make("Heal", null, new Vector3(0, 1, z));
			h.AddComponent<PlayerProximityPickup>();
			var heal = h.AddComponent<HealthPickup>();
			heal.healAmount = 30;
			heal.overhealFactor = 1.25f;
			return h;
		}).ToArray();
		life.currenthealth = 50;
		Frames(2);
		// 50 + 30 = 80. A destroyed Unity object compares false, so heals[0] being false means it
		// was removed.
		Assert.Equal(80, life.currenthealth);
		Assert.False(heals[0]);
		Assert.True(heals[1]);
		// 80 + 30 = 110, then 110 + 30 = 140 is capped at 100 × 1.25 = 125.
		life.TakeHeals(30, 1.25f, -1);
		life.TakeHeals(30, 1.25f, -1);
		Assert.Equal(125, life.currenthealth);
		life.currenthealth = 130;
		// Health already above the 125 cap (130) is left where it is, not lowered to the cap.
		life.TakeHeals(30, 1.25f, -1);
		Assert.Equal(130, life.currenthealth);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AStatsObjectDiesAtZeroOnceAndComesBackWarpedToASpawnPoint() {
		// The only SpawnPoint is at (8, 0, 0), so the respawn has a single place to go.
		Make("Spawn", null, new Vector3(8, 0, 0)).tag = "SpawnPoint";
		GameObject bot = Make("Bot");
		var stats = bot.AddComponent<BG_Stats>();
		stats.maximumHealth = stats.currentHealth = 50;
		stats.isAlive = true;
		stats.respawnTimeBase = 1;
		bot.AddComponent<NavMeshAgent>();
		Frames(1);
		// Three hits of 30 take 50 to 20, then to below zero; the third hit lands on a dead object
		// and must not log a second kill line.
		string log = Logged(() => { for (int i = 0; i < 3; i++) stats.TakeDamage(30, 2); });
		Assert.Single(log.Split('\n'), l => l == "Bot killed by index 2");
		// With respawnTimeBase 1 the bot is still dead after 50 frames and alive within 20 more.
		Frames(50);
		Assert.False(stats.isAlive);
		Assert.True(Match.FramesUntil(() => stats.isAlive, 20));
		Frames(5);
		Assert.Equal(new Vector3(8, 0, 0), bot.transform.position);
		Assert.Equal(50, stats.currentHealth);
		// A 100-point heal is capped at 50 × 1.5 = 75.
		stats.TakeHeals(100, 1.5f, 0);
		Assert.Equal(75, stats.currentHealth);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheRecordCountsNoKillForNoSourceAndSortsTheBoardByKills() {
		Arena a = Arena.Build(("Red", Color.red), ("Blue", Color.blue), ("Green", Color.green));
		Frames(1);
		MatchRecord r = a.matchRecord;
		// Reads the newest Notify, including inactive ones, because each kill notice is a fresh
		// copy.
		string Notice() => Object.FindObjectsOfType<Notify>(true).Last().text.text;
		// Source -1 means no killer: the notice leaves the name empty, and TrimEnd removes the
		// space that follows "by".
		r.PlayerKilled(1, -1);
		Assert.Equal("<color=#0000FFFF>Blue</color> was killed by", Notice().TrimEnd());
		r.PlayerKilled(2, 0);
		Assert.Equal("<color=#00FF00FF>Green</color> was killed by <color=#FF0000FF>Red</color>", Notice());
		r.PlayerKilled(2, 0);
		r.PlayerKilled(2, 1);
		r.PlayerKilled(1, -1);
		// Columns are name, kills, deaths, kills/deaths. Blue has 1 kill and 2 deaths, so 0.5. Red
		// has 0 deaths and shows 0, so a zero death count gives a ratio of 0. The -1 kills credit
		// nobody.
		Assert.Equal(new[] { "Red 2 0 0", "Blue 1 2 0.5", "Green 0 3 0" }, Match.Scoreboard(a));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayersAreListedByTheirLobbyIndexWhateverTheSceneOrder() {
		Arena a = Two();
		// Scene order and lobby index are swapped, so the record must sort by myPlayerIndex.
		a.players[0].GetComponent<SetupLocalPlayer>().myPlayerIndex = 1;
		a.players[1].GetComponent<SetupLocalPlayer>().myPlayerIndex = 0;
		Frames(1);
		Assert.Equal(new[] { a.players[1], a.players[0] }, a.matchRecord.players);
	}

	[Fact]
	public void AScoreboardShownAtLoadFindsItsRecordOnStart() {
		GameObject master = Make("MasterControl"), board = Make("KillBoardTable");
		// The tag and components are added inside Engine.Load, so the board finds the record
		// during its Start; turning it off and on afterwards must keep that reference.
		Engine.Load(() => {
			master.tag = "MasterControl";
			master.AddComponent<MatchRecord>();
			board.AddComponent<KillBoardTable>();
		});
		Frames(1);
		board.SetActive(false);
		board.SetActive(true);
		Assert.Same(master.GetComponent<MatchRecord>(), board.GetComponent<KillBoardTable>().records);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BoardRowsSnapToTheirColourThenFadeAndTheBoardRebuildsWhenShown() {
		Arena a = Started();
		KillBoardTable t = a.killBoardTable;
		t.DefaultColor = Color.green;
		t.FadeDuration = 1;
		// The template's red text colour must not reach rows, which set their own Text.color to
		// white.
		t.DefaultItem.Cell02Text.color = Color.red;
		a.matchRecord.PlayerKilled(1, 0);
		var row = t.Container.GetComponentsInChildren<KillBoardTableRowComponent>()[0];
		// The row's Text.color is white while its canvasRenderer tint carries DefaultColor
		// (green); Cell03 keeps a white tint.
		Assert.Equal(Color.white, row.Cell02Text.color);
		Assert.Equal(Color.green, row.Cell02Text.canvasRenderer.GetColor());
		Assert.Equal(Color.white, row.Cell03Text.canvasRenderer.GetColor());
		row.Cell02Text.color = Color.red;
		t.DefaultColor = Color.blue;
		// Hiding the board, changing kills and showing it again rebuilds it: Blue with 3 kills and
		// 1 death (ratio 3) now comes first.
		a.killBoard.SetActive(false);
		a.players[1].GetComponent<SetupLocalPlayer>().kills = 3;
		a.killBoard.SetActive(true);
		Assert.Equal(new[] { "Blue 3 1 3", "Red 1 0 0" }, Match.Scoreboard(a));
		// A rebuilt row keeps its Text.color and starts from its old green tint, then fades
		// towards the new blue DefaultColor.
		Assert.Equal(Color.red, row.Cell02Text.color);
		Assert.Equal(Color.green, row.Cell02Text.canvasRenderer.GetColor());
		Frames(30);
		// FadeDuration is 1, so after 30 frames the blue channel is about halfway, near 0.5.
		Assert.InRange(row.Cell02Text.canvasRenderer.GetColor().b, 0.45f, 0.55f);
		Frames(40);
		Assert.Equal(Color.blue, row.Cell02Text.canvasRenderer.GetColor());
		string log = Logged(() => { row.CellClicked("Cell02"); row.CellClicked("X"); });
		// A known cell logs its value; any other name logs "<unknown cell>".
		Assert.Equal("clicked row 0, cell Cell02\ncell value: 3\nclicked row 0, cell X\ncell value: <unknown cell>\n", log);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AKillNoticeShowsOnACopyOfTheTemplateAndHidesAfterAWhile() {
		Arena a = Started();
		// KillNotification shows the text on a copy, and the template itself stays inactive.
		a.canvas.GetComponent<GUIButtonsAndStuff>().KillNotification("Hi");
		Notify copy = Object.FindObjectsOfType<Notify>(true).Single(n => n.gameObject != a.notifyTemplate);
		Assert.Equal("Hi", copy.text.text);
		Assert.False(a.notifyTemplate.activeSelf);
		// The copy is still shown after one second and hidden by six.
		Frames(60);
		Assert.True(copy.gameObject.activeSelf);
		Frames(5 * 60);
		Assert.False(copy.gameObject.activeSelf);
	}

	[Fact]
	public void TheHudShowsTheLocalPlayersHealthAndHeldItemWhileItLives() {
		Arena a = Started();
		GameObject me = a.players[0];
		// The remote player deals 30 to the local player: 100 − 30 = 70.
		a.players[1].GetComponent<playerLife>().TakeDamage(10, 0);
		me.GetComponent<playerLife>().TakeDamage(30, 1);
		Frames(1);
		Transform hm = a.healthMonitorObject.transform;
		Assert.Equal("HEALTH\n70\\100", hm.GetComponent<Text>().text);
		// A health change scales the monitor to 1.5, and it eases back: about 1.25 after 30 frames
		// and 1 after 70.
		Assert.Equal(1.5f, hm.localScale.x);
		Frames(30);
		Assert.InRange(hm.localScale.x, 1.24f, 1.26f);
		Frames(40);
		Assert.Equal(1f, hm.localScale.x);
		var right = a.canvas.transform.Find("ItemMonitor").GetComponent<BG_MasterCanvas_ItemMonitor>();
		var left = a.canvas.transform.Find("ItemMonitor Sinister").GetComponent<BG_MasterCanvas_ItemMonitor>();
		Assert.False(right.heatReadout[0].activeSelf);
		// ItemPickup picks up the Blaster; holding Fire1 for three frames builds heat.
		Input.SetButton("ItemPickup", true);
		Frames(2);
		Input.SetButton("Fire1", true);
		Frames(3);
		Input.SetButton("Fire1", false);
		var gun = me.GetComponent<BG_Inventory>().getItem(false).GetComponent<BG_ProjectileWeapon>();
		Assert.Equal("Blaster(Clone)", right.nameReadout.text);
		Assert.True(right.bar.Value > 0);
		// The bar shows the heat fraction × 100, truncated to an int.
		Assert.Equal((int)(gun.heatPercent() * 100), right.bar.Value);
		Assert.True(right.heatReadout[0].activeSelf && right.heatReadout[1].activeSelf);
		Assert.False(left.heatReadout[0].activeSelf);
		// Q moves the held item to the left hand, so the readouts swap sides.
		Input.SetKey(KeyCode.Q, true);
		Frames(2);
		Assert.True(left.heatReadout[0].activeSelf && !right.heatReadout[0].activeSelf);
		Assert.Equal("Blaster(Clone)", left.nameReadout.text);
		Assert.True(Shown(a, "Crosshair") && !Shown(a, "DeathScreen"));
		// Killing the local player hides the crosshair and the item readouts and shows the death
		// screen.
		me.GetComponent<playerLife>().TakeDamage(100, 1);
		Frames(1);
		Assert.False(left.heatReadout[0].activeSelf || Shown(a, "Crosshair"));
		Assert.True(Shown(a, "DeathScreen"));
		Assert.Empty(Engine.Errors);
	}
}
