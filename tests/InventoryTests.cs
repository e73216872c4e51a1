/*
 * Plays a two-player arena frame by frame to check BG_Inventory: picking up, selecting by scroll
 * and number keys, the off hand, dropping and the routing of fire input. It also calls the Rpc and
 * Cmd entry points directly on the other player's copy and checks the ItemSpawner's refill timing.
 * Each test ends by asserting that no engine errors were recorded.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class InventoryTests : SceneTest {
	/// <summary>
	/// Records the fire messages it receives, capitals for presses and small letters for releases,
	/// so one full press and release of Fire1 reads "Pp".
	/// </summary>
	class Probe : MonoBehaviour {
		public string got = "";
		void PrimaryFire() => got += "P";
		void PrimaryFireUp() => got += "p";
		void SecondaryFire() => got += "S";
		void SecondaryFireUp() => got += "s";
	}

	Arena arena;
	BG_Inventory inv;

	// The spawner's weapon, then more weapons beside the local player.
	GameObject[] Items(int extra) {
		arena = Two();
		inv = arena.players[0].GetComponent<BG_Inventory>();
		// The two frames come before the spawn spot's first child is read as items[0].
		Frames(2);
		var items = new GameObject[extra + 1];
		items[0] = arena.weaponSpawner.GetComponent<ItemSpawner>().spawnLocation.GetChild(0).gameObject;
		for (int i = 1; i <= extra; i++) items[i] = Object.Instantiate(arena.weaponPrefab, new Vector3(-i, 0.5f, 0), Quaternion.identity) as GameObject;
		Frames(1);
		return items;
	}

	/// <summary>
	/// The button is held for one frame, then released and left for two frames, so a script reading
	/// GetButtonDown and GetButtonUp sees each of them once.
	/// </summary>
	static void Press(string button) {
		Input.SetButton(button, true);
		Frames(1);
		Input.SetButton(button, false);
		Frames(2);
	}
	static void Press(KeyCode key) => Press("key:" + key);
	/// <summary>
	/// The wheel reads the given value for exactly one frame; a negative value moves the selection
	/// down a slot and a positive one moves it up.
	/// </summary>
	static void Scroll(float by) {
		Input.SetAxis("Mouse ScrollWheel", by);
		Frames(1);
		Input.SetAxis("Mouse ScrollWheel", 0);
	}
	/// <summary>
	/// Invokes a non-public instance method by name, so the Rpc and Cmd handlers can be called on
	/// any player's copy.
	/// </summary>
	static void Call(object target, string method, params object[] args) =>
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	static NetworkInstanceId Id(GameObject go) => go.GetComponent<NetworkIdentity>().netId;

	[Fact]
	public void PicksUpTwoScrollsBackAndDropsTheFirst() {
		GameObject[] it = Items(1);
		Animator animator = arena.players[0].GetComponent<Animator>();
		Assert.False(animator.GetBool("rightHandWeapon"));
		Press("ItemPickup");
		Press("ItemPickup");
		// Each pickup fills the next free slot and selects it, so the second weapon ends up shown
		// in slot 1 and the first is hidden.
		Assert.Equal(new[] { it[0], it[1] }, inv.items[..2]);
		Assert.Equal(1, inv.rightHandInvSlot);
		Assert.False(it[0].activeSelf);
		Assert.True(it[1].activeSelf);
		Assert.Same(inv.rightHand, it[1].transform.parent);
		Assert.Equal(inv.rightHand.position, it[1].transform.position);
		Assert.True(it[1].GetComponent<Rigidbody>().isKinematic);
		Assert.False(it[1].GetComponent<BoxCollider>().enabled);
		Assert.True(it[1].GetComponent<BG_Item_Pickup>().stored);
		Assert.True(animator.GetBool("rightHandWeapon"));

		Scroll(-0.1f);
		Assert.Equal(0, inv.rightHandInvSlot);
		Assert.True(it[0].activeSelf);
		Assert.False(it[1].activeSelf);

		Transform cam = Camera.main.transform;
		Input.SetKey(KeyCode.G, true);
		Frames(1);
		Rigidbody body = it[0].GetComponent<Rigidbody>();
		Assert.Null(it[0].transform.parent);
		// The dropped weapon starts one unit ahead of the camera and is thrown along the camera's
		// forward at speed 10, with a spin and with physics back on.
		Assert.Equal(cam.position + cam.forward, it[0].transform.position);
		Assert.Equal(cam.forward * 10, body.velocity);
		Assert.NotEqual(Vector3.zero, body.angularVelocity);
		Assert.False(body.isKinematic);
		Assert.True(it[0].GetComponent<BoxCollider>().enabled);
		var pickup = it[0].GetComponent<BG_Item_Pickup>();
		Assert.False(pickup.stored);
		Assert.Equal(NetworkInstanceId.Invalid, pickup.ownerInID);
		Assert.Null(inv.items[0]);
		Assert.Equal(1, inv.rightHandInvSlot);
		Assert.True(it[0].activeSelf && it[1].activeSelf);
		Vector3 at = it[0].transform.position;
		Input.SetKey(KeyCode.G, false);
		Frames(5);
		Assert.True((it[0].transform.position - at).magnitude > 0.5f);
		Assert.True(animator.GetBool("rightHandWeapon"));

		(inv.items[9], inv.items[1], inv.rightHandInvSlot) = (it[1], null, 9); // the last item, in the last slot
		// Dropping the only item from the last slot must bring the selection back within 0 to 9
		// and clear the right-hand animator flag.
		Press(KeyCode.G);
		Assert.Null(inv.items[9]);
		Assert.InRange(inv.rightHandInvSlot, 0, 9);
		Assert.False(animator.GetBool("rightHandWeapon"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NumberKeysAndWrapAroundSkipTheLeftHandSlot() {
		GameObject[] it = Items(2);
		for (int i = 0; i < 3; i++) Press("ItemPickup");
		Assert.Equal(it, inv.items[..3]);
		Press(KeyCode.Alpha0);
		Assert.Equal(0, inv.rightHandInvSlot);
		Assert.True(it[0].activeSelf && !it[2].activeSelf);
		it[2].name = "Third";
		Probe third = it[2].AddComponent<Probe>();
		Press(KeyCode.Alpha5); // empty: searched back down to 2
		Assert.Equal(2, inv.rightHandInvSlot);
		Assert.True(it[2].activeSelf && !it[0].activeSelf);
		Assert.Equal("Third", arena.canvas.transform.Find("ItemMonitor").GetComponent<BG_MasterCanvas_ItemMonitor>().nameReadout.text);
		Press("Fire1");
		Assert.Equal("Pp", third.got);
		Scroll(0.1f);
		// Up from slot 2 wraps to 0, and down from 0 wraps to 2, the last filled slot.
		Assert.Equal(0, inv.rightHandInvSlot);
		Scroll(-0.1f);
		Assert.Equal(2, inv.rightHandInvSlot);

		Scroll(0.1f);
		// Q moves the slot 0 weapon into the left hand, and the right hand moves on to slot 1.
		Press(KeyCode.Q);
		Assert.Equal(0, inv.leftHandInvSlot);
		Assert.Equal(1, inv.rightHandInvSlot);
		// With slot 0 in the left hand, scrolling down from 1 skips 0 and wraps to 2, and
		// scrolling up from 2 wraps past 0 back to 1.
		Scroll(-0.1f);
		Assert.Equal(2, inv.rightHandInvSlot);
		Scroll(0.1f);
		Assert.Equal(1, inv.rightHandInvSlot);
		Assert.True(it[0].activeSelf && it[1].activeSelf && !it[2].activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FireGoesToTheRightItemAndFire2ToTheOffHand() {
		GameObject[] it = Items(1);
		Probe a = it[0].AddComponent<Probe>(), b = it[1].AddComponent<Probe>();
		Press(KeyCode.Q); // nothing in hand to place
		Assert.Equal(-1, inv.leftHandInvSlot);
		Press("Fire1");
		Assert.Equal("", a.got + b.got);
		Press("ItemPickup");
		Press("ItemPickup");
		// getItem(true) is the left-hand item, which is still empty here.
		Assert.Null(inv.getItem(true));
		Press("Fire1");
		Press("Fire2");
		// Fire1 gives the right-hand item PrimaryFire, and because the left hand is empty, Fire2
		// gives that same item SecondaryFire.
		Assert.Equal("PpSs", b.got);
		inv.rightHandInvSlot = 0; // selected, not yet shown: a hidden item gets no fire
		Press("Fire1");
		Assert.Equal("", a.got);
		inv.rightHandInvSlot = 1;

		Press(KeyCode.Q);
		Assert.Same(it[1], inv.getItem(true));
		Assert.Same(it[0], inv.getItem(false));
		Assert.Same(inv.leftHand, it[1].transform.parent);
		Assert.True(it[0].activeSelf && it[1].activeSelf);
		Press("Fire2");
		Press("Fire1");
		// With it[1] now in the left hand, Fire2 gives it PrimaryFire, and Fire1 gives it[0]
		// PrimaryFire.
		Assert.Equal("PpSsPp", b.got);
		Assert.Equal("Pp", a.got);

		Press(KeyCode.Q); // swaps hands
		Assert.Same(it[0], inv.getItem(true));
		Assert.Same(it[1], inv.getItem(false));
		Assert.Same(inv.rightHand, it[1].transform.parent);
		// O takes the left-hand item into the right hand and hides the weapon that was there
		// before.
		Press(KeyCode.O);
		Assert.Null(inv.getItem(true));
		Assert.Same(it[0], inv.getItem(false));
		Assert.Same(inv.rightHand, it[0].transform.parent);
		Assert.True(it[0].activeSelf && !it[1].activeSelf);
		Press("Fire2");
		Assert.Equal("PpSs", a.got);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RpcsCarryPickupSelectionAndDropToAnotherCopy() {
		GameObject[] it = Items(1);
		GameObject other = arena.players[1];
		var copy = other.GetComponent<BG_Inventory>();
		// Only the inventory of the player whose id is passed stores the item, so the local
		// player's own copy ignores this call.
		Call(inv, "RpcPickupNotify", Id(it[0]), Id(other));
		Assert.Null(inv.items[0]);
		Call(copy, "RpcPickupNotify", Id(it[0]), Id(other));
		Call(copy, "RpcPickupNotify", Id(it[1]), Id(other));
		Assert.Equal(new[] { it[0], it[1] }, copy.items[..2]);
		Assert.Same(copy.rightHand, it[0].transform.parent);
		Assert.False(it[0].activeSelf);

		// The arguments are the right slot and then the left slot, where -1 means the left hand is
		// empty.
		Call(copy, "CmdSyncHeld", 0, -1);
		Assert.Equal(0, copy.rightHandInvSlot);
		Assert.True(it[0].activeSelf && !it[1].activeSelf);
		// Each pair has a slot outside 0 to 9, or -1 as the right slot, and none of them changes
		// the selection.
		foreach ((int r, int l) in new[] { (10, -1), (-1, -1), (1, -2), (1, 10) }) Call(copy, "CmdSyncHeld", r, l);
		Assert.Equal((0, -1), (copy.rightHandInvSlot, copy.leftHandInvSlot));

		// Dropping by id clears the slot, unparents the item and throws it at speed 10.
		Call(copy, "RpcDropItem", Id(it[0]));
		Assert.Null(copy.items[0]);
		Assert.Null(it[0].transform.parent);
		Assert.False(it[0].GetComponent<BG_Item_Pickup>().stored);
		Assert.True(it[0].GetComponent<BoxCollider>().enabled);
		Assert.Equal(10, it[0].GetComponent<Rigidbody>().velocity.magnitude, 3);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ArenaSpawnerRefillsOnceItsItemIsTaken(bool waveRespawn) {
		GameObject[] it = Items(0);
		var spawner = arena.weaponSpawner.GetComponent<ItemSpawner>();
		Transform spot = spawner.spawnLocation;
		(spawner.respawnTime, spawner.waveRespawn) = (1, waveRespawn);
		Assert.True(it[0].GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(spot.position, it[0].transform.position);
		Frames(70); // waiting to be taken: no new one
		Assert.Equal(1, spot.childCount);
		Press("ItemPickup");
		Assert.Same(it[0], inv.getItem(false));
		Assert.Equal(0, spot.childCount);
		// 70 frames (about 1.17 s) is past the 1 s respawn time, so a new weapon, frozen like the
		// first, has appeared.
		Frames(70);
		Assert.Equal(1, spot.childCount);
		Assert.NotSame(it[0], spot.GetChild(0).gameObject);
		Assert.True(spot.GetChild(0).GetComponent<Rigidbody>().isKinematic);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WaveRespawnKeepsItsBeatAndAClientSpawnsNothing() {
		// A bare networked crate prefab, so the spawner's timing is tested apart from the arena.
		GameObject prefab = Engine.MakePrefab(Make("Crate"));
		prefab.AddComponent<NetworkIdentity>();
		prefab.AddComponent<Rigidbody>();
		Transform Spawner(bool wave) {
			GameObject s = Make("Spawner");
			s.AddComponent<NetworkIdentity>();
			var spawner = s.AddComponent<ItemSpawner>();
			spawner.item = prefab;
			spawner.spawnLocation = Make("Spot", s, Vector3.up).transform;
			spawner.respawnTime = 1;
			spawner.startWithItem = true;
			spawner.waveRespawn = wave;
			return spawner.spawnLocation;
		}
		Transform wave = Spawner(true), pickup = Spawner(false);
		Frames(75);
		Assert.Equal((1, 1), (wave.childCount, pickup.childCount));
		Object.Destroy(wave.GetChild(0).gameObject);
		Object.Destroy(pickup.GetChild(0).gameObject);
		Frames(53); // t = 2.13: the wave's second beat is past
		Assert.Equal((1, 0), (wave.childCount, pickup.childCount));
		Frames(14); // t = 2.37: a second after it went
		Assert.Equal(1, pickup.childCount);

		// With the server flag off, isServer reads false as it would on a client, and across 130
		// frames (about 2.2 s) not even a starting item appears.
		NetworkServer.active = false;
		Transform client = Spawner(true);
		Frames(130);
		Assert.Equal(0, client.childCount);
		Assert.Empty(Engine.Errors);
	}
}
