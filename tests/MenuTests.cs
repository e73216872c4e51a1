/*
 * Builds small scenes for the menu buttons, the dress-up and colour choosers, level controls and
 * decorative effect components, then drives them with mouse position, keys and frames. The menu
 * tests share the fields set by Menu(), and clicks counts how often each button's event ran.
 * PlayerPrefs persistence is checked by calling Engine.Reset and reading the values back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest {
	BG_UI_EventSys sys;
	BG_UI_Button left, right;
	GameObject main, options;
	/// <summary>
	/// clicks[0] counts Left's event and clicks[1] counts Right's.
	/// </summary>
	readonly int[] clicks = new int[2];

	/// <summary>
	/// The camera is tagged MainCamera and faces the two buttons 10 units ahead. Options starts
	/// hidden, so NewMenu's swap can be seen.
	/// </summary>
	void Menu() {
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		sys = Make("Menus").AddComponent<BG_UI_EventSys>();
		main = Make("MainMenu", sys.gameObject);
		options = Make("Options", sys.gameObject);
		options.SetActive(false);
		left = Button("Left", -2.5f);
		right = Button("Right", 2.5f);
		left.m_event.AddListener(() => clicks[0]++);
		// Right's listener also opens the options menu, which is how the test sees the menu
		// change.
		right.m_event.AddListener(() => { clicks[1]++; sys.NewMenu(options); });
		Frames(1);
	}

	/// <summary>
	/// Each button sits under main at z = 10 with a collider, so the mouse ray can hit it; the
	/// AudioSource and mouseOverSound let hovering play a sound.
	/// </summary>
	BG_UI_Button Button(string name, float x) {
		GameObject b = Make(name, main, new Vector3(x, 0, 10));
		b.AddComponent<BoxCollider>();
		b.AddComponent<AudioSource>();
		var button = b.AddComponent<BG_UI_Button>();
		button.mouseOverSound = new AudioClip();
		return button;
	}

	/// <summary>
	/// Presses Mouse0 for one frame, then releases it for one frame, so both the press and the
	/// release are processed.
	/// </summary>
	static void Click() {
		Input.SetKey(KeyCode.Mouse0, true);
		Frames(1);
		Input.SetKey(KeyCode.Mouse0, false);
		Frames(1);
	}

	[Fact]
	public void ReleasingMouse0OverAButtonRunsOnlyItsEventWhichOpensANewMenu() {
		Menu();
		// (800, 360) is right of the screen's middle, so the ray hits Right at x = 2.5.
		Input.mousePosition = new Vector3(800, 360, 0);
		Click();
		Assert.Equal(new[] { 0, 1 }, clicks);
		Assert.False(main.activeSelf);
		Assert.True(options.activeSelf);
		Assert.Same(options, sys.currentMenu);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AHoveredButtonGrowsTo110PercentWithOneSoundAndShrinksWhenLeft() {
		Menu();
		Input.mousePosition = new Vector3(800, 360, 0);
		Frames(5);
		// Hovering scales up gradually: between 1.01 and 1.09 after 5 frames, exactly 1.1 after
		// 25.
		Assert.InRange(right.transform.localScale.x, 1.01f, 1.09f);
		Frames(20);
		Assert.Equal(Vector3.one * 1.1f, right.transform.localScale);
		Assert.Equal(Vector3.one, left.transform.localScale);
		// One hover plays one sound, however many frames the mouse stays.
		Assert.Single(right.GetComponent<AudioSource>().played);
		Input.mousePosition = new Vector3(640, 360, 0);
		Frames(2);
		Assert.Equal(Vector3.one, right.transform.localScale);
	}

	[Fact]
	public void ARayMissingEveryButtonHoversAndClicksNothing() {
		Menu();
		// (640, 360) casts a ray that passes between the buttons at x = ±2.5.
		Input.mousePosition = new Vector3(640, 360, 0);
		Frames(3);
		Click();
		Assert.Equal(new[] { 0, 0 }, clicks);
		Assert.True(main.activeSelf);
		foreach (var b in new[] { left, right }) {
			Assert.Equal(Vector3.one, b.transform.localScale);
			Assert.Empty(b.GetComponent<AudioSource>().played);
		}
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// The prefab sits at (5, 5, 5), so snapping it to its bone can be seen; a null bone leaves the
	/// piece with no bone marker.
	/// </summary>
	static GameObject Piece(string name, string bone) {
		GameObject p = Engine.MakePrefab(Make(name, null, new Vector3(5, 5, 5)));
		p.AddComponent<MeshRenderer>();
		if (bone != null) p.AddComponent<BG_DressUp_component_TEST>().targetBone = bone;
		return p;
	}

	/// <summary>
	/// The doll is coloured red first so new pieces can be checked for that emission. Head is
	/// turned 90° so the forward check means something. All seven other slots share one Gear piece.
	/// </summary>
	static (BG_DressUp_UI, Transform head, Transform body) Doll() {
		GameObject doll = Make("Doll");
		doll.AddComponent<BG_BlasterGirlColorize>().Colorize(Color.red);
		Transform head = Make("Head", doll, new Vector3(0, 1.7f, 0)).transform;
		head.localRotation = Quaternion.Euler(0, 90, 0);
		var ui = doll.AddComponent<BG_DressUp_UI>();
		ui.character = doll.AddComponent<BG_DressUp>();
		ui.helmets = new[] { Piece("HelmA", "Head"), Piece("HelmB", null), Piece("HelmC", "Head") };
		ui.cuirass = ui.hips = ui.greaves = ui.greaves2 = ui.wings = ui.vambraces = ui.vambraces2 = new[] { Piece("Gear", "Body") };
		Frames(1);
		return (ui, head, Make("Body", doll).transform);
	}

	[Fact]
	public void ScrollingTheHelmetDownFromTheFirstWearsTheLastUnderItsBoneAndSavesIt() {
		var (ui, head, body) = Doll();
		// Scrolling down from index 0 wraps to the last helmet, index 2.
		ui.scrollHelms(false);
		Assert.Equal(2, ui.helmetsIndex);
		Transform helm = head.GetChild(0);
		Assert.Equal("HelmC(Clone)", helm.name);
		Assert.True(helm.position == head.position && helm.forward == head.forward);
		Assert.Equal(Color.red, helm.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"));
		// Each of the seven non-helmet slots adds one Gear under Body: 7 children.
		Assert.Equal(7, body.childCount);
		// The index is still 2 after Engine.Reset, so the choice was saved to PlayerPrefs.
		Engine.Reset();
		Assert.Equal(2, PlayerPrefs.GetInt("helmets"));
	}

	[Fact]
	public void ScrollingUpFromTheLastWrapsAndAPieceWithoutTheBoneMarkerIsDropped() {
		var (ui, head, body) = Doll();
		// Scrolling up from 2 wraps to 0. The next step reaches HelmB, which has no bone marker,
		// so nothing is worn and no clone is left.
		ui.helmetsIndex = 2;
		ui.scrollHelms(true);
		Frames(1);
		Assert.Equal(0, ui.helmetsIndex);
		Assert.Equal("HelmA(Clone)", head.GetChild(0).name);
		ui.scrollHelms(true);
		Frames(1);
		Assert.Equal(0, head.childCount);
		Assert.Null(GameObject.Find("HelmB(Clone)"));
		Assert.Equal(7, body.childCount);
		Assert.Empty(Engine.Errors);
	}

	static GameObject Girl() {
		GameObject girl = Make("Girl");
		girl.AddComponent<BG_BlasterGirlColorize>();
		Make("Jets", girl).AddComponent<ParticleSystem>();
		Make("Body", girl).AddComponent<SkinnedMeshRenderer>();
		girl.AddComponent<BG_openingSceneColor>();
		Frames(1);
		return girl;
	}

	[Fact]
	public void AColourChosenAndSavedIsRestoredInALaterRunAndIsBlackWhenNoneWasSaved() {
		// Deleting the prefs file means no colour was saved, so the jets start black.
		File.Delete("PlayerPrefs.txt");
		GameObject girl = Girl();
		var jets = girl.GetComponentInChildren<ParticleSystem>();
		Assert.Equal(Color.black, jets.startColor);
		var ui = Make("Colours").AddComponent<BG_UI_colorizer>();
		ui.doll = girl.GetComponent<BG_BlasterGirlColorize>();
		// Down from 0 gives 5 and up from 5 wraps to 0: six colours. The final scroll down selects
		// index 5, yellow.
		ui.scrollColor(false);
		Assert.Equal(5, ui.colorIndex);
		ui.scrollColor(true);
		Assert.Equal(0, ui.colorIndex);
		ui.scrollColor(false);
		// Armour added after the choice is still tinted on the next frame.
		Make("Armour", girl).AddComponent<MeshRenderer>();
		Frames(1);
		Assert.Equal(Color.yellow, jets.startColor);
		foreach (Renderer r in girl.GetComponentsInChildren<Renderer>()) Assert.Equal(Color.yellow, r.material.GetColor("_EmissionColor"));
		// A new girl built after Engine.Reset reads the saved colour back.
		Engine.Reset();
		girl = Girl();
		Assert.Equal(Color.yellow, girl.GetComponentInChildren<SkinnedMeshRenderer>().material.GetColor("_EmissionColor"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RecursiveColorSetterTintsEveryChildRendererAndLight() {
		GameObject lamp = Make("Lamp");
		Make("Mesh", lamp).AddComponent<MeshRenderer>();
		Make("Sprite", Make("Deep", lamp)).AddComponent<SpriteRenderer>();
		Make("Sparks", lamp).AddComponent<ParticleRenderer>();
		Light glow = Make("Glow", lamp).AddComponent<Light>();
		// Every renderer, including a nested sprite and a particle renderer, gets _Color, and the
		// light's colour is set too.
		lamp.AddComponent<RecursiveColorSetter>().setColor(Color.green);
		foreach (Renderer r in lamp.GetComponentsInChildren<Renderer>()) Assert.Equal(Color.green, r.material.GetColor("_Color"));
		Assert.Equal(Color.green, glow.color);
	}

	[Fact]
	public void ResetLevelRevivesADeadInactiveDummyAndADeadPlayerAtItsSpawn() {
		Arena arena = Two();
		GameObject dummy = Make("Dummy", null, new Vector3(5, 0, 5));
		dummy.AddComponent<AudioSource>();
		var td = dummy.AddComponent<targetDummy>();
		td.startingHealth = 50;
		td.lives = 1;
		var gun = Make("Gun", dummy).AddComponent<targetDummyShoot>();
		gun.spawnPosition = gun.gameObject;
		// A very long firing interval keeps the dummy from shooting during the test.
		gun.firingInterval = 1000;
		Frames(1);
		// 50 damage against 50 starting health and one life kills the dummy, and it is
		// deactivated.
		td.TakeDamage(50, 0);
		GameObject victim = arena.players[1];
		var life = victim.GetComponent<playerLife>();
		life.TakeDamage(100, 0);
		// Moving and deactivating the dead victim shows that ResetLevel reactivates it and warps
		// it to spawnPoints[1].
		victim.transform.position = new Vector3(3, 0, 3);
		victim.SetActive(false);
		Frames(1);
		Assert.False(dummy.activeSelf);
		arena.canvas.GetComponent<GUIButtonsAndStuff>().ResetLevel();
		Assert.True(dummy.activeSelf && td.isAlive && victim.activeSelf && life.isAlive);
		Assert.Equal(100, life.currenthealth);
		Assert.Equal(arena.spawnPoints[1].transform.position, victim.transform.position);
		// The dummy stays active a frame later, so the reset holds.
		Frames(1);
		Assert.True(dummy.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelControlsDestroyQuitAndLoadScenes() {
		var gui = Make("Canvas").AddComponent<GUIButtonsAndStuff>();
		Make("Title").AddComponent<FakeUILol>();
		GameObject doomed = Make("Doomed");
		// The destroy happens by the next frame. CloseApplication only sets QuitRequested and
		// leaves the canvas in place.
		gui.DestroyAnObject(doomed);
		gui.CloseApplication();
		Frames(1);
		Assert.False(doomed);
		Assert.True(gui && Engine.QuitRequested);
		// With FakeUILol present, pressing A loads Lobby, and the old canvas goes with the old
		// scene.
		Input.SetKey(KeyCode.A, true);
		Frames(1);
		Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
		Assert.False(gui);
		gui = Make("Canvas").AddComponent<GUIButtonsAndStuff>();
		gui.LoadLevel("Arena");
		Frames(1);
		Assert.Equal("Arena", SceneManager.GetActiveScene().name);
		Assert.False(gui);
	}

	[Fact]
	public void ColorCycleAndMusicColorAmpPingPongEachSecond() {
		GameObject o = Make("Fx");
		var cycle = o.AddComponent<ColorCycle>();
		cycle.recolorThis = o.AddComponent<Outline>();
		cycle.endColor = Color.white;
		var amp = o.AddComponent<musicColorAmp>();
		amp.myMat = new Material("Glow");
		// Checks are at cumulative frames 30, 60 and 120. The outline's green goes 0.5, 1, 0, a
		// ping-pong towards white over each second. The emission's green stays 0.
		foreach (var (frames, t, glow) in new[] { (30, 0.5f, 0.7354f), (30, 1f, 1f), (60, 0f, 0f) }) {
			Frames(frames);
			Assert.Equal(t, cycle.recolorThis.effectColor.g, 2);
			Color e = amp.myMat.GetColor("_EmissionColor");
			Assert.Equal(glow, e.r, 2);
			Assert.Equal(0, e.g);
		}
	}

	[Fact]
	public void RaveFieldSpawnsSilentEffectsFlyingStraightInItsAreaUntilTheirLifetime() {
		GameObject fx = Engine.MakePrefab(Make("Fx"));
		fx.AddComponent<AudioSource>();
		var rave = Make("Rave", null, new Vector3(10, 0, 0)).AddComponent<raveField>();
		rave.effectsArray = new[] { fx };
		// The full area is 4 × 2 × 6, so spawn offsets fall within ±2, ±1 and ±3 of the field.
		rave.spawnArea = new Vector3(4, 2, 6);
		rave.speedRange = new Vector2(2, 3);
		rave.blagado = 0.5f;
		rave.lifetime = 1;
		Frames(1);
		GameObject first = GameObject.Find("Fx(Clone)");
		Vector3 p = first.transform.position - rave.transform.position;
		Assert.True(Mathf.Abs(p.x) <= 2 && Mathf.Abs(p.y) <= 1 && Mathf.Abs(p.z) <= 3);
		var body = first.GetComponent<Rigidbody>();
		Vector3 v = body.velocity;
		// Spawn speed is drawn from speedRange, 2 to 3.
		Assert.InRange(v.magnitude, 2, 3);
		Assert.False(first.GetComponent<AudioSource>().enabled);
		Frames(58);
		// Velocity is unchanged after 58 frames, so effects fly straight with no gravity or drag.
		Assert.True(first && v == body.velocity);
		Assert.True(Object.FindObjectsOfType<Rigidbody>().Length > 1);
		// A lifetime of 1 second: alive at frame 59, destroyed by frame 63.
		Frames(4);
		Assert.False(first);
	}

	[Fact]
	public void ObjectHideShowOnButtonShowsOnlyWhileTheKeyIsHeld() {
		GameObject thing = Make("Thing");
		var hide = Make("Holder").AddComponent<ObjectHideShowOnButton>();
		hide.button = KeyCode.G;
		hide.thing = thing;
		// The thing is hidden from the first frame and shown only while G is down.
		Frames(1);
		Assert.False(thing.activeSelf);
		Input.SetKey(KeyCode.G, true);
		Frames(2);
		Assert.True(thing.activeSelf);
		Input.SetKey(KeyCode.G, false);
		Frames(1);
		Assert.False(thing.activeSelf);
	}
}
