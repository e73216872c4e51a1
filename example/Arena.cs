// The host's part: the arena scene and its prefabs, built in code as the engine would load them
// from the scene and prefab files (art is a blank placeholder), and the players made from lobby
// players through the lobby hook, as the lobby manager does. The tests build their arena here too.
using System.Reflection;
using Prototype.NetworkLobby;
using UIWidgets;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Every field is filled while the arena is built and is kept public, so the tests can reach the
/// scene objects and prefabs directly. BuildScene fills all of them except players, which Build
/// fills afterwards in lobby order.
/// </summary>
public class Arena {
	public GameObject mainCamera, masterControl, canvas, notifyTemplate, healthMonitorObject, killBoard, weaponSpawner;
	public GameObject[] spawnPoints;
	public GameObject projectilePrefab, muzzleFlashPrefab, weaponPrefab, playerPrefab;
	public GameObject[] players;
	public MatchRecord matchRecord;
	public KillBoardTable killBoardTable;

	/// <summary>Builds the scene and the prefabs, then makes one player per lobby entry; the first is the host's own.</summary>
	public static Arena Build(params (string name, Color color)[] lobby) {
		var arena = new Arena();
		// BuildScene runs first and fills spawnPoints and playerPrefab, which the loop below
		// reads. With no lobby entries the loop never runs, and players stays an empty array.
		Engine.Load(arena.BuildScene);
		arena.players = new GameObject[lobby.Length];
		// A single hook object serves every lobby entry.
		var hook = new GameObject("LobbyManager").AddComponent<NetworkLobbyHook>();
		for (int i = 0; i < lobby.Length; i++) {
			LobbyPlayer lobbyPlayer = new GameObject("LobbyPlayer " + lobby[i].name).AddComponent<LobbyPlayer>();
			lobbyPlayer.playerName = lobby[i].name;
			lobbyPlayer.playerColor = lobby[i].color;
			lobbyPlayer.playerIndex = i;
			// The wardrobe in Player holds two helmets and two pairs of vambraces, and i % 2 picks
			// between them. Players 0 and 2 get index 0 and players 1 and 3 get index 1, so the
			// index never leaves those arrays.
			lobbyPlayer.helmetsIndex = i % 2;
			lobbyPlayer.vambracesIndex = i % 2;
			// With the two spawn points from BuildScene, player 0 starts at A (0, 0, -1), player 1
			// at B (0, 0, 6) turned round, and player 2 back at A, so a third player shares A's
			// spot.
			Transform start = arena.spawnPoints[i % arena.spawnPoints.Length].transform;
			GameObject player = Object.Instantiate(arena.playerPrefab, start.position, start.rotation) as GameObject;
			// Only the first entry, the host's own, is marked local, and that happens before the
			// hook is handed the player.
			if (i == 0) Engine.SetLocalPlayer(player);
			// The hook gets null as its first argument; only the lobby player's object and the new
			// player are passed.
			hook.OnLobbyServerSceneLoadedForPlayer(null, lobbyPlayer.gameObject, player);
			arena.players[i] = player;
		}
		return arena;
	}

	/// <summary>
	/// The order matters. matchRecord must exist before the kill board links to it, the projectile
	/// and muzzle flash prefabs before Weapon reads them, and the weapon prefab before the spawner
	/// takes it.
	/// </summary>
	void BuildScene() {
		mainCamera = Make("Main Camera", null, new Vector3(0, 5, -10));
		// Camera.main picks the first enabled camera with this tag. The player cameras below are
		// untagged and disabled, so this camera stays the main one.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();

		masterControl = Make("MasterControl", null, Vector3.zero);
		masterControl.tag = "MasterControl";
		matchRecord = masterControl.AddComponent<MatchRecord>();

		canvas = Make("Canvas", null, Vector3.zero);
		var gui = canvas.AddComponent<GUIButtonsAndStuff>();
		notifyTemplate = Make("NotifyTemplate", canvas, Vector3.zero);
		var notify = notifyTemplate.AddComponent<Notify>();
		notify.text = notifyTemplate.AddComponent<Text>();
		// The notification object is an inactive template; it appears only once it or a copy of it
		// is shown.
		notifyTemplate.SetActive(false);
		// notifyAutoHide is a private instance field, so it is set by reflection. If the field is
		// renamed or removed, GetField gives null and SetValue throws during the build.
		typeof(GUIButtonsAndStuff).GetField("notifyAutoHide", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui, notify);
		healthMonitorObject = Make("HealthMonitor", canvas, Vector3.zero);
		healthMonitorObject.AddComponent<Text>();
		healthMonitorObject.AddComponent<healthMonitor>();
		ItemMonitor("ItemMonitor", false);
		ItemMonitor("ItemMonitor Sinister", true);
		// Two visibility components share the canvas. This one switches the crosshair; the second
		// has invertState set and switches the death screen. Both are added disabled.
		var alive = canvas.AddComponent<playerLifeDependantVisibility>();
		alive.itemsToToggleOnState = new[] { Make("Crosshair", canvas, Vector3.zero) };
		alive.enabled = false;
		var dead = canvas.AddComponent<playerLifeDependantVisibility>();
		dead.itemsToToggleOnState = new[] { Make("DeathScreen", canvas, Vector3.zero) };
		dead.invertState = true;
		dead.enabled = false;

		killBoard = Make("KillBoardTable", canvas, Vector3.zero);
		killBoardTable = killBoard.AddComponent<KillBoardTable>();
		// The kill board and the match record point at each other, so either can reach the other.
		killBoardTable.records = matchRecord;
		matchRecord.killBoardTable = killBoardTable;
		// Row copies go under Rows rather than beside the template.
		killBoardTable.Container = Make("Rows", killBoard, Vector3.zero).transform;
		GameObject row = Make("RowTemplate", killBoard, Vector3.zero);
		var rowComponent = row.AddComponent<KillBoardTableRowComponent>();
		rowComponent.Cell01Text = Cell(row, "Cell01");
		rowComponent.Cell02Text = Cell(row, "Cell02");
		rowComponent.Cell03Text = Cell(row, "Cell03");
		rowComponent.Cell04Text = Cell(row, "Cell04");
		// The row template is kept inactive with its four cell texts wired, and becomes the list's
		// DefaultItem, the object copied for each shown row.
		row.SetActive(false);
		killBoardTable.DefaultItem = rowComponent;

		// A at z = -1 faces +z, and B at z = 6 is turned 180 degrees about y to face -z. Two
		// players therefore start 7 units apart, facing each other.
		spawnPoints = new[] { Make("SpawnPoint A", null, new Vector3(0, 0, -1)), Make("SpawnPoint B", null, new Vector3(0, 0, 6)) };
		spawnPoints[1].transform.rotation = Quaternion.Euler(0, 180, 0);
		foreach (GameObject point in spawnPoints) point.tag = "SpawnPoint";

		projectilePrefab = Engine.MakePrefab(Projectile());
		Engine.RegisterResource(projectilePrefab.name, projectilePrefab);
		muzzleFlashPrefab = Engine.MakePrefab(Make("MuzzleFlash", null, Vector3.zero));
		muzzleFlashPrefab.AddComponent<ParticleSystem>();
		weaponPrefab = Engine.MakePrefab(Weapon());
		playerPrefab = Engine.MakePrefab(Player());

		weaponSpawner = Make("WeaponSpawner", null, new Vector3(1, 0, 1));
		weaponSpawner.AddComponent<NetworkIdentity>();
		var spawner = weaponSpawner.AddComponent<ItemSpawner>();
		spawner.item = weaponPrefab;
		// The spawner sits at the root, so items appear one unit above it, at world (1, 1, 1).
		spawner.spawnLocation = Make("SpawnLocation", weaponSpawner, new Vector3(0, 1, 0)).transform;
		spawner.respawnTime = 10;
		spawner.startWithItem = true;
	}

	/// <summary>
	/// Static, since it needs no arena field. Gravity is off, so nothing bends the projectile's
	/// path downward, and its collider is longest along z, its forward axis.
	/// </summary>
	static GameObject Projectile() {
		GameObject p = Make("Boolet", null, Vector3.zero);
		p.AddComponent<NetworkIdentity>();
		p.AddComponent<Rigidbody>().useGravity = false;
		p.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.3f);
		p.AddComponent<ProjectileScript>();
		Make("Glow", p, Vector3.zero).AddComponent<Light>();
		Make("Sparks", p, Vector3.zero).AddComponent<ParticleSystem>();
		Make("Trail", p, Vector3.zero).AddComponent<TrailRenderer>();
		return p;
	}

	/// <summary>
	/// An instance method, unlike Projectile and Player, because it reads projectilePrefab and
	/// muzzleFlashPrefab. Called before those are set, the gun would hold nulls.
	/// </summary>
	GameObject Weapon() {
		GameObject w = Make("Blaster", null, Vector3.zero);
		w.AddComponent<NetworkIdentity>();
		w.AddComponent<Rigidbody>();
		w.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.6f);
		w.AddComponent<AudioSource>();
		w.AddComponent<BG_Item_Pickup>();
		var gun = w.AddComponent<BG_ProjectileWeapon>();
		gun.projectile = projectilePrefab;
		// The collider spans z from -0.3 to 0.3, so the single Tube at z = 0.4 sits 0.1 in front
		// of the weapon's front face.
		gun.spawnPositions = new[] { Make("Tube", w, new Vector3(0, 0, 0.4f)).transform };
		gun.speed = 60;
		gun.rateOfFire = 300;
		gun.maxCOF = 1;
		gun.bloomMin = 0.1f;
		gun.bloomMax = 0.2f;
		gun.bloomSettle = 1;
		gun.heatPerShot = 10;
		gun.minHeat = 10;
		gun.maxHeat = 50;
		gun.minCoolOff = 5;
		gun.maxCooloff = 20;
		gun.overheatThreshold = 80;
		gun.damage = 25;
		// The clips carry only a name, which is enough for a test to tell which sound an
		// AudioSource played.
		gun.overheatSound = new AudioClip { name = "Overheat" };
		gun.readySound = new AudioClip { name = "Ready" };
		gun.glowProp = Make("GlowProp", w, Vector3.zero);
		gun.glowProp.AddComponent<Animator>();
		gun.muzzleFlash = muzzleFlashPrefab;
		return w;
	}

	static GameObject Player() {
		GameObject p = Make("Player", null, Vector3.zero);
		p.tag = "Player";
		p.AddComponent<NetworkIdentity>();
		p.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		p.AddComponent<FirstPersonController>().enabled = false;
		var animator = p.AddComponent<Animator>();
		p.AddComponent<BG_BlasterGirlColorize>();
		var dressUp = p.AddComponent<BG_DressUp>();
		var wardrobe = p.AddComponent<BG_DressUp_UI>();
		var setup = p.AddComponent<SetupLocalPlayer>();
		var life = p.AddComponent<playerLife>();
		life.startingHealth = 100;
		life.isAlive = true;
		life.hitSound = new AudioClip { name = "Hit" };
		p.AddComponent<AudioSource>();
		var inventory = p.AddComponent<BG_Inventory>();
		p.AddComponent<BG_WeaponAcuation>().enabled = false;
		var anim = p.AddComponent<NetworkAnimTest>();
		anim.animator = animator;
		anim.topLevelPlayer = p;
		anim.enabled = false;

		// Armour: a placeholder piece per slot, two helmets and two pairs of vambraces, each made for its bone.
		foreach (string bone in new[] { "Head", "Chest", "Hips", "LeftLeg", "RightLeg", "Back", "LeftArm", "RightArm" }) Make(bone, p, new Vector3(0, 1, 0));
		// Helmets and vambraces have two entries each because Build sets helmetsIndex and
		// vambracesIndex to 0 or 1; the other slots have one entry.
		wardrobe.helmets = new[] { Armour("HelmetA", "Head"), Armour("HelmetB", "Head") };
		wardrobe.cuirass = new[] { Armour("Cuirass", "Chest") };
		wardrobe.hips = new[] { Armour("Faulds", "Hips") };
		wardrobe.greaves = new[] { Armour("GreaveL", "LeftLeg") };
		wardrobe.greaves2 = new[] { Armour("GreaveR", "RightLeg") };
		wardrobe.wings = new[] { Armour("Wings", "Back") };
		wardrobe.vambraces = new[] { Armour("VambraceL", "LeftArm"), Armour("VambraceL2", "LeftArm") };
		wardrobe.vambraces2 = new[] { Armour("VambraceR", "RightArm"), Armour("VambraceR2", "RightArm") };
		wardrobe.character = dressUp;

		GameObject body = Make("Body", p, Vector3.zero);
		body.AddComponent<SkinnedMeshRenderer>();
		setup.literallyTheOnlyThingIWantToChangeColor = new[] { body };
		setup.disableForFirstPerson = new[] { Make("ThirdPersonHead", p, new Vector3(0, 1.7f, 0)) };
		setup.disableForThirdPerson = new[] { Make("FirstPersonArms", p, new Vector3(0, 1.4f, 0.3f)) };
		setup.firstPersonCamera = Make("FirstPersonCamera", p, new Vector3(0, 1.6f, 0)).AddComponent<Camera>();
		setup.thirdPersonCamera = Make("ThirdPersonCamera", p, new Vector3(0, 2.5f, -3)).AddComponent<Camera>();
		// Both player cameras start disabled, so no player copy competes with the scene's Main
		// Camera for Camera.main.
		setup.firstPersonCamera.enabled = setup.thirdPersonCamera.enabled = false;
		Make("Probe", p, Vector3.zero).AddComponent<ReflectionProbe>().enabled = false;
		Make("Listener", p, Vector3.zero).AddComponent<AudioListener>().enabled = false;
		setup.rightHandTargetFP = Make("RightHandFP", p, new Vector3(0.3f, 1.4f, 0.4f)).transform;
		setup.rightHandTargetTP = Make("RightHandTP", p, new Vector3(0.4f, 1.1f, 0.2f)).transform;
		setup.leftHandTargetFP = Make("LeftHandFP", p, new Vector3(-0.3f, 1.4f, 0.4f)).transform;
		setup.leftHandTargetTP = Make("LeftHandTP", p, new Vector3(-0.4f, 1.1f, 0.2f)).transform;
		// The item targets sit on the first-person hand targets' spots, (±0.3, 1.4, 0.4), and the
		// inventory's hands are these same transforms.
		setup.rightHandItemTarget = Make("RightHandItem", p, new Vector3(0.3f, 1.4f, 0.4f));
		setup.leftHandItemTarget = Make("LeftHandItem", p, new Vector3(-0.3f, 1.4f, 0.4f));
		inventory.rightHand = setup.rightHandItemTarget.transform;
		inventory.leftHand = setup.leftHandItemTarget.transform;

		// The four utilities: wings on Jump, then dash, hover skate and shield.
		GameObject wings = Utility("Wings", p);
		var wing = wings.AddComponent<BG_Ability_WingBasic>();
		wing.flySpeed = 8;
		wing.flyTime = 2;
		GameObject dash = Utility("Dash", p);
		dash.AddComponent<BG_Ability_DashBase>();
		GameObject skate = Utility("HoverSkate", p);
		skate.AddComponent<BG_Ability_HoverSkate>();
		GameObject shield = Utility("Shield", p);
		// The shield bubble is a child of the Shield utility object.
		shield.AddComponent<BG_Ability_Shield>().shield = Make("ShieldBubble", shield, Vector3.zero);
		inventory.utilities = new[] { wings, dash, skate, shield };
		return p;
	}

	/// <summary>
	/// Every utility object carries a BG_Ability_Master beside its own ability component.
	/// </summary>
	static GameObject Utility(string name, GameObject player) {
		GameObject u = Make(name, player, Vector3.zero);
		u.AddComponent<BG_Ability_Master>();
		return u;
	}

	/// <summary>
	/// Each piece is a separate prefab, not a child of the player, and its component and renderer
	/// are added to the prefab object after MakePrefab.
	/// </summary>
	static GameObject Armour(string name, string bone) {
		GameObject piece = Engine.MakePrefab(Make(name, null, Vector3.zero));
		piece.AddComponent<BG_DressUp_component_TEST>().targetBone = bone;
		piece.AddComponent<MeshRenderer>();
		return piece;
	}

	/// <summary>
	/// Both monitors share this layout and differ only in sinister. heatReadout lists the bar and
	/// the name label together.
	/// </summary>
	void ItemMonitor(string name, bool sinister) {
		GameObject monitorObject = Make(name, canvas, Vector3.zero);
		var monitor = monitorObject.AddComponent<BG_MasterCanvas_ItemMonitor>();
		monitor.sinister = sinister;
		GameObject bar = Make("HeatBar", monitorObject, Vector3.zero);
		monitor.bar = bar.AddComponent<Progressbar>();
		GameObject label = Make("ItemName", monitorObject, Vector3.zero);
		monitor.nameReadout = label.AddComponent<Text>();
		monitor.heatReadout = new[] { bar, label };
	}

	/// <summary>
	/// Each cell is two objects deep: the named cell holds a child object called Text, and only
	/// that inner Text component is returned.
	/// </summary>
	static Text Cell(GameObject row, string name) => Make("Text", Make(name, row, Vector3.zero), Vector3.zero).AddComponent<Text>();

	/// <summary>
	/// localPosition is set after SetParent, so it is measured from the parent. A null parent
	/// leaves the object at the root, where the local position equals the world position.
	/// </summary>
	public static GameObject Make(string name, GameObject parent, Vector3 localPosition) {
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		go.transform.localPosition = localPosition;
		return go;
	}
}
