/*
 * Runs a networked player's ten-slot item inventory and four ability slots, turning local input
 * into item selection, pickup, drop, off-hand placement, firing and ability use. The local player
 * changes its own state at once and then sends a Command; the server checks indices and relays a
 * ClientRpc, which every other client applies to its copy of this player while the local instance
 * returns early. items, rightHandInvSlot and leftHandInvSlot are shared by every method, and
 * refreshSelectedItem must run after any of them change so that only the held items stay active.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BG_Inventory : NetworkBehaviour
{
	#region Inventory variables
	/*
	 * Using the triforce of values, we can select the items in our inventory through 3 modes; these represent the 3 modes of storing item objects.
	 * 1. The item does not have its own shelf in the inventory (ie right hand) and thus is tied to pressing Fire2 to activate.
	 * 2. The Left hand, if available, which actuates with Fire2.
	 * 3. The right hand, which if an off hand item is set, will actuate with Fire1, otherwise it will be activated by Fire2.
	 */
	
	public GameObject[] items;  // our inventory array, with 10 slots total
	/// <summary>
	/// Index into items; the selection methods keep it within 0..items.Length-1, though the slot it
	/// names can be empty.
	/// </summary>
	public int rightHandInvSlot;	// the current item index our character has in their right hand
	/// <summary>
	/// Index of the off-hand item, or -1 when the left hand is empty; fireSecondary, getItem and
	/// the slot-cycling methods all treat any negative value as no off-hand.
	/// </summary>
	public int leftHandInvSlot;	// the current item index our character stores in their left hand
	public Transform rightHand;	// right hand transform used to store the item objects while the inform us of the character's appearance
	public Transform leftHand;	// the left hand transform store
	/// <summary>
	/// Each entry is expected to carry a BG_Ability_Master, since every ability call fetches that
	/// component from it without a check.
	/// </summary>
	public GameObject[] utilities = new GameObject[4];  // four slots to hold up to four abilities, all provided by the sc coat
	#endregion

	/// <summary>
	/// Cached copies of the animator bools; only rightHandWeapon is written here, and it lets
	/// Update call SetBool only when the value changes.
	/// </summary>
	private bool leftHandWeapon, rightHandWeapon, twoHandWeapon; // my super hacky animator flags
	#region Start and Update
	/// <summary>
	/// Slot 0 is selected even though it is empty at start; -1 marks that no off-hand item is set.
	/// </summary>
	void Start(){
		items = new GameObject[10];  
		rightHandInvSlot = 0;	
		leftHandInvSlot = -1; 
	}

	/// <summary>
	/// Input is read only on the local player, but the animator flag at the end runs on every copy
	/// so remote players show the right pose too.
	/// </summary>
	void Update () {
		#region ItemManagement
		if(isLocalPlayer){	//check to make sure this is the player we are technically operating
			if (Input.GetButtonDown ("ItemPickup")) {  //basic radius item pickup. This is bad for multiplayer.
				radiusPickup();
			}
			abilities (); //manage our abilities


			 // One wheel notch first moves the selection, then moveToInvSlot confirms the slot it
			 // landed on; if no slot held an item the selection stays put.
			 float scroll = Input.GetAxis ("Mouse ScrollWheel");	//this value refers to the mouse wheel
			if (scroll > 0.0f) {
				invSlotUp(rightHandInvSlot);
				moveToInvSlot(rightHandInvSlot);

			} else if (scroll < 0.0f) {
				invSlotDown(rightHandInvSlot);
				moveToInvSlot(rightHandInvSlot);

			}
			if(Input.GetKeyDown(KeyCode.G)){  // drop. right now this is a stopgap until I make drop already. bad.
				dropItemFromInventory();
			}
			if(Input.GetKeyDown(KeyCode.Q)){  // HACK: used for swapping off-hand items to the left hand
				HACKplaceLeftHand();
			}
			if(Input.GetKeyDown(KeyCode.O)){ //and to undo it
				HACKunPlaceLeftHand();
			}

			numRowInput();

			// Fire buttons are ignored while the right-hand slot is empty, so the fire methods can
			// read items[rightHandInvSlot] without a null check.
			if(items[rightHandInvSlot]!=null){  // hacky weapon situation bad
				if(Input.GetButton ("Fire1")){
					firePrimary();
				}
				if(Input.GetButton ("Fire2")){
					fireSecondary();
				}
				if(Input.GetButtonUp ("Fire1")){
					firePrimaryUp();
				}
				if(Input.GetButtonUp ("Fire2")){
					fireSecondaryUp();
				}


			}
		}
		// Sets the animator flag only when holding and not holding swap, not every frame.
		if(items[rightHandInvSlot]==null&&rightHandWeapon){			//OH MY GOD THIS IS TERRIBLE
			rightHandWeapon = false;
			GetComponent<Animator>().SetBool ("rightHandWeapon",rightHandWeapon);
		} else if (items[rightHandInvSlot]!=null&&!rightHandWeapon){
			rightHandWeapon = true;
			GetComponent<Animator>().SetBool ("rightHandWeapon",rightHandWeapon);
		}//oh my god it's so bad
		#endregion
	}
	#endregion
	#region Ability actuation
	/// <summary>
	/// Each ability acts locally at once and is also sent to the server, whose RPC skips the local
	/// player so the ability is never actuated twice on this client.
	/// </summary>
	void abilities(){

		if(Input.GetButtonDown("Jump")){
			CmdUseAbility(0,true);
			utilities[0].GetComponent<BG_Ability_Master>().actuate(true,isLocalPlayer);
		} else if (Input.GetButtonUp("Jump")){
			CmdUseAbility(0,false);
			utilities[0].GetComponent<BG_Ability_Master>().actuate(false,isLocalPlayer);

		}

		if(Input.GetButtonDown("Ability1")){
			CmdUseAbility(1,true);
			utilities[1].GetComponent<BG_Ability_Master>().actuate(true,isLocalPlayer);
			
		} else if (Input.GetButtonUp("Ability1")){
			CmdUseAbility(1,false);
			utilities[1].GetComponent<BG_Ability_Master>().actuate(false,isLocalPlayer);

		}

		if(Input.GetButtonDown("Ability2")){
			CmdUseAbility(2,true);
			utilities[2].GetComponent<BG_Ability_Master>().actuate(true,isLocalPlayer);
			
		} else if (Input.GetButtonUp("Ability2")){
			CmdUseAbility(2,false);
			utilities[2].GetComponent<BG_Ability_Master>().actuate(false,isLocalPlayer);

		}

		if(Input.GetButtonDown("Ability3")){
			CmdUseAbility(3,true);
			utilities[3].GetComponent<BG_Ability_Master>().actuate(true,isLocalPlayer);
			
		} else if (Input.GetButtonUp("Ability3")){
			CmdUseAbility(3,false);
			utilities[3].GetComponent<BG_Ability_Master>().actuate(false,isLocalPlayer);
			
		}
	}

	/// <summary>
	/// Lets other code switch ability slot 0 on or off directly, with the same local-then-network
	/// path as the Jump button.
	/// </summary>
	public void wings(bool turnOn){
		CmdUseAbility(0,turnOn);
		utilities[0].GetComponent<BG_Ability_Master>().actuate(turnOn,isLocalPlayer);
		
	}
	/*
	 * I haven't used this as much as I should have. Most notably below is the item adding and sync. I am overarchitecturing this soo bad.
	 */
	[Command]
	void CmdUseAbility(int ability, bool activate){
		// The server drops indices outside the four utility slots before relaying them.
		if(ability < 0 || ability >= utilities.Length){
			return;
		}
		RpcUseAbility(ability,activate);
	}

	[ClientRpc]
	void RpcUseAbility(int ability, bool activate){
		// The calling player already actuated the ability in abilities(), so only other clients'
		// copies do it here.
		if(!isLocalPlayer){
			useAbility(ability,activate);
			utilities[ability].GetComponent<BG_Ability_Master>().actuate(activate,isLocalPlayer);

		}
	}

	void useAbility(int ability, bool activate){
		Debug.Log("Ability "+ability+" was set to "+activate);
	}
	#endregion


	#region Item addition and handling
	/* The triforce of item handling. We can call objects to the inventory slots if they have volunteered
	 * When the character's inventory is altered we can perform effects just in the rightHand, primary right only, or Right and left. 
	 * The inventory adding hooks in unity and parents the item object to specific transforms within the player, making the items appear like flipping, the character's appearance. 
	 * 
	 */

	public void addItemToInventory(GameObject newItem){
		// Fills the lowest empty slot; with slots 0 to 2 taken, the full-inventory log prints once
		// for each of them before the item lands in slot 3. If every slot is taken the item is
		// left as it was.
		for(int i=0; i<items.Length; i++){					// iterate through item slots for the first free slot
			if(items[i]==null){ 							// we find the first free slot
				items[i] = newItem; 						// add it to the inventory
				// Marking the pickup as stored keeps radiusPickup on any player from grabbing it
				// again.
				newItem.GetComponentInChildren<BG_Item_Pickup>().stored = true;
				// A kinematic body no longer moves under physics, so it stays put once parented to
				// the hand.
				newItem.GetComponent<Rigidbody>().isKinematic = true; //fix phases
				newItem.transform.SetParent(rightHand);   //attach it to the right hand
				newItem.transform.position = rightHand.transform.position; //sync it
				newItem.transform.rotation = rightHand.transform.rotation; //sync it
				
				//stop it (random box colliders, fix ASAP)
				if(newItem.GetComponentsInChildren<BoxCollider>()!=null){
					BoxCollider[] specs = newItem.GetComponentsInChildren<BoxCollider>();
					Debug.Log (specs.Length);
					for(int j=0; j<specs.Length; j++){
						Debug.Log(j);
						// Turning off every child box collider keeps the carried item from
						// colliding with the world; dropping turns them back on.
						specs[j].enabled = false;
					}
				}
				// A newly picked-up item always becomes the held item.
				rightHandInvSlot = i;  // we put it in hand
				refreshSelectedItem(); // and update the visibility
				break;
			} else {									//oh no there is no room
				Debug.Log ("Inventory full");
			}
		}
	}

	[Command]
	void CmdAddItem(GameObject newItem){
		// The server only relays; RpcAddItem does the work on each client.
		RpcAddItem(newItem);
	}
	//almost identical to the above. Unsure why this was made, but this is for other clients on the network!
	[ClientRpc]
	void RpcAddItem(GameObject newItem){
		if(isLocalPlayer){
			return;  //don't do anything if we are the player that has added the item
		}
		addItemToInventory(newItem);

	}





	/* How to drop an item: A character has an inventory with an index for their right hand and their left hand. 
	 * At the selected index we will drop whatever they are holding in their right hand. 
	 * We lose the index reference when the drop function executes, but we hold onto the local game object and place it into the scene with some random velocity.
	 * Then we set it's transform parent to null, making it independent to the character.
	 * 
	 */

	void dropItemFromInventory(){
		// Dropping with an empty hand does nothing.
		if(items[rightHandInvSlot]!=null){
			Debug.Log ("Dropping "+items[rightHandInvSlot].name+" from slot "+rightHandInvSlot);
			// If the held item was also the off-hand item, the off hand is cleared so it does not
			// point at the slot about to be emptied.
			if(rightHandInvSlot==leftHandInvSlot){
				leftHandInvSlot = -1; //this might be necessary when a character drops their off hand... 
			}
			
			// The network id is read before the slot is cleared, so other clients can find the
			// same object.
			CmdDropItem(items[rightHandInvSlot].GetComponent<NetworkIdentity>().netId); //gets this object's network id (might be unnecessary at this point)
			
			//set up to drop
			items[rightHandInvSlot].SetActive(true);  //re-activate the item (I could do this by contantly keeping all an item's children active and just toggling the mesh)
			items[rightHandInvSlot].transform.SetParent(null); //disconnect from character
			items[rightHandInvSlot].GetComponentInChildren<BG_Item_Pickup>().stored = false;  // disconnect from the item's perspective
			items[rightHandInvSlot].GetComponentInChildren<BG_Item_Pickup>().ownerInID = NetworkInstanceId.Invalid; // remove character reference for authority assignment
			
			items[rightHandInvSlot].GetComponent<Rigidbody>().isKinematic = false;  // phase fix
			
			//push it forward (make this space out? hard?)
			items[rightHandInvSlot].transform.position = Camera.main.transform.forward+Camera.main.transform.position;
			
			items[rightHandInvSlot].GetComponent<BG_Item_Pickup>().stored = false;  //stop storing it
			
			//turn it back on (in need of fix before we can do grouped pickups)
			if(items[rightHandInvSlot].GetComponentsInChildren<BoxCollider>()!=null){
				BoxCollider[] specs = items[rightHandInvSlot].GetComponentsInChildren<BoxCollider>();
				Debug.Log (specs.Length);
				for(int j=0; j<specs.Length; j++){
					specs[j].enabled = true;
				}
			}
			//throw it
			items[rightHandInvSlot].GetComponent<Rigidbody>().velocity = Camera.main.transform.forward*10;
			items[rightHandInvSlot].GetComponent<Rigidbody>().angularVelocity = new Vector3(Random.Range (0,250),Random.Range (0,25),Random.Range (0,25));
			
			// Clearing the slot before invSlotUp means the search skips it; if no other item is
			// left the selection stays on this empty slot.
			items[rightHandInvSlot] = null; //empty that inventory slot
			
			invSlotUp(rightHandInvSlot); //move to the next item up
			refreshSelectedItem();
		}
	}
	[Command]
	void CmdDropItem(NetworkInstanceId myNetID){
		RpcDropItem(myNetID);	
	}

	[ClientRpc]
	void RpcDropItem(NetworkInstanceId myNetID){  //this is all the reverse stuff as before. This is just here to fix other clients that might have been pointing those items. Bad architecture. Ugly, But I have no more time :(
		if(isLocalPlayer){
			return;
		}

		// Other clients have no camera for this player, so the drop below uses the dropping
		// player's transform for position and throw direction.
		GameObject item = ClientScene.FindLocalObject(myNetID);  //just grab the corresponding item on our end
		item.transform.SetParent(null);
		item.GetComponentInChildren<BG_Item_Pickup>().stored = false;
		item.GetComponentInChildren<BG_Item_Pickup>().ownerInID = NetworkInstanceId.Invalid;
		
		item.GetComponent<Rigidbody>().isKinematic = false;
		
		item.transform.position = transform.forward+transform.position;  // in front of the player that dropped it
		item.GetComponent<BG_Item_Pickup>().stored = false;
		if(item.GetComponentsInChildren<BoxCollider>()!=null){
			BoxCollider[] specs = item.GetComponentsInChildren<BoxCollider>();
			Debug.Log (specs.Length);
			for(int j=0; j<specs.Length; j++){
				
				specs[j].enabled = true;
			}
		}
		item.GetComponent<Rigidbody>().velocity = transform.forward*10;
		item.GetComponent<Rigidbody>().angularVelocity = new Vector3(Random.Range (0,250),Random.Range (0,25),Random.Range (0,25));

		// Every slot holding this object is cleared, since remote copies may not know which slot
		// was selected.
		for( int j=0; j<items.Length; j++ ){
			Debug.Log ("RPC drop inventory loop clean "+j);
			if(items[j]==item){
				Debug.Log (j+" was an instance of the thing we wanted to drop!");
				items[j]=null;  //get the index of the item (this works)
			}
		}

		item.SetActive(true);
		
	}




	//adjust the current inventory index
	void moveToInvSlot(int slot){
		// An empty target is not selected; the search moves toward the old selection from the
		// target. With slot 5 held and key 2 pressed on an empty slot 2, invSlotUp(2) checks 3, 4,
		// 5 and so on and picks the first filled slot that is not the off hand. A target equal to
		// the current slot changes nothing.
		if(items[slot]==null){  //if we try to put nothing in our hand, increment up or down instead
			if(slot<rightHandInvSlot){  
				invSlotUp(slot);
			} else if (slot>rightHandInvSlot){
				invSlotDown(slot);
			}
			refreshSelectedItem();
			return;
		}
		
		// Wraps an out-of-range selection back into the array before the search below.
		if(rightHandInvSlot<0){
			rightHandInvSlot = items.Length-1;
		}else if (rightHandInvSlot>=items.Length){
			rightHandInvSlot = 0;
		}
		// items[slot] is known to be filled here, so the first pass (i = 0) selects slot itself
		// and breaks.
		for(int i=0; i<= items.Length-slot;  i++){
			if(items[slot+i]!=null){
				rightHandInvSlot = slot+i;
				refreshSelectedItem();
				break;
			}
		}
		refreshSelectedItem();
		
		CmdSyncHeld(rightHandInvSlot,leftHandInvSlot); // network sync
		
	}
	
	/// <summary>
	/// Walks forward at most items.Length steps, wrapping 9 to 0 and skipping the off-hand slot and
	/// empty slots. With items in 2 and 7 and slot 7 held, it checks 8, 9, 0, 1, 2 and selects 2.
	/// If nothing qualifies the selection stays unchanged; the sync is sent either way.
	/// </summary>
	void invSlotUp(int slotCurrent){
		int slotTemp = slotCurrent;
		for(int i=0; i<items.Length; i++){
			slotTemp++;
			if(slotTemp>=items.Length) {slotTemp = 0;}
			if(slotTemp==leftHandInvSlot) {continue;}
			if(items[slotTemp]==null) {continue;}
			rightHandInvSlot = slotTemp;
			break;
		}
		
		CmdSyncHeld(rightHandInvSlot,leftHandInvSlot);
		
	}
	
	/// <summary>
	/// Mirror of invSlotUp, walking backward and wrapping 0 to 9.
	/// </summary>
	void invSlotDown(int slotCurrent){
		int slotTemp = slotCurrent;
		for(int i=0; i<items.Length; i++){
			slotTemp--;
			if(slotTemp<0) {slotTemp = items.Length-1;}
			if(slotTemp==leftHandInvSlot) {continue;}
			if(items[slotTemp]==null) {continue;}
			rightHandInvSlot = slotTemp;
			break;
		}
		
		CmdSyncHeld(rightHandInvSlot,leftHandInvSlot);
		
	}

	// adjust our held items
	void refreshSelectedItem(){
		// When the right-hand slot holds an item it is the only stored item left active, apart
		// from the off-hand item; when that slot is empty, item visibility is left unchanged.
		for(int i=0; i<items.Length;i++){
			if(items[i] == null) {continue;}
			if(i == rightHandInvSlot && items[rightHandInvSlot]!=null) {
				items[i].SetActive(true);
			} else if (items[rightHandInvSlot]!=null){
				items[i].SetActive(false);
			}

			// Re-activates the off-hand item on each pass, so hiding the others never hides it.
			if(leftHandInvSlot >= 0){
				items[leftHandInvSlot].SetActive(true);
			}
		}
	}

	//sync the inventory across the network
	[Command]
	void CmdSyncHeld(int rightHand, int leftHand){
		// The server relays only a right-hand index inside the array and a left-hand index that is
		// -1 or inside it.
		if(rightHand < 0 || rightHand >= items.Length){
			return;
		}
		if(leftHand < -1 || leftHand >= items.Length){
			return;
		}
		RpcSyncHeld(rightHand,leftHand);
	}

	[ClientRpc]
	void RpcSyncHeld(int rightHand, int leftHand){
		if(isLocalPlayer){
			return;
		}
		// Remote copies take the indices as sent; the local player has already applied them.
		rightHandInvSlot = rightHand;
		leftHandInvSlot = leftHand;
		refreshSelectedItem();
		
	}
	//adjust the inventory
	void numRowInput(){
		// The 0 key selects slot 0 and keys 1 to 9 select slots 1 to 9, so all ten slots are
		// reachable.
		if(Input.GetKeyDown(KeyCode.Alpha0)){
			moveToInvSlot(0);
		}

		if(Input.GetKeyDown(KeyCode.Alpha1)){
			moveToInvSlot(1);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha2)){
			moveToInvSlot(2);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha3)){
			moveToInvSlot(3);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha4)){
			moveToInvSlot(4);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha5)){
			moveToInvSlot(5);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha6)){
			moveToInvSlot(6);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha7)){
			moveToInvSlot(7);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha8)){
			moveToInvSlot(8);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha9)){
			moveToInvSlot(9);
		}
	}
	#endregion

	#region weapon firing
	// Do something when the right hand weapon is fired
	void firePrimary(){
		// BroadcastMessage calls PrimaryFire on every script on the held item and its children.
		// Update calls this every frame the button is down, not only on the press.
		items[rightHandInvSlot].BroadcastMessage("PrimaryFire");
	}

	// release when right hand release
	void firePrimaryUp(){
		items[rightHandInvSlot].BroadcastMessage("PrimaryFireUp");
	}

	// do something when the off hand or right hand is fired
	void fireSecondary(){
		// With an off-hand item, Fire2 fires that item's primary action; without one it triggers
		// the right-hand item's secondary action.
		if(leftHandInvSlot>=0){
			items[leftHandInvSlot].BroadcastMessage("PrimaryFire");
		}else {
			items[rightHandInvSlot].BroadcastMessage("SecondaryFire");
		} 
	}

	//same as above but release in case the item wants to do something then
	void fireSecondaryUp(){
		if(leftHandInvSlot>=0){
			items[leftHandInvSlot].BroadcastMessage("PrimaryFireUp");
		}else{
			items[rightHandInvSlot].BroadcastMessage("SecondaryFireUp");
		}

	}

	//gets via bool if the hand is the right hand or off hand, otherwise it gets the right hand.
	public GameObject getItem(bool leftHand){
		if(leftHand){
			if(leftHandInvSlot >= 0){
				return items[leftHandInvSlot];
			} else {return null;}
		} else {
			// May return null, since the right-hand slot can be empty.
			return items[rightHandInvSlot];
		}
	}
	#endregion 
	#region shitty hack
	//lazily adjust the item in our off hand, and if there is nothing in our right hand then we swap with this in our off hand. Here is where I need to change the animations.
	void HACKplaceLeftHand(){
		// With nothing in the right hand, Q returns the off-hand item, if any, to the right hand.
		if(items[rightHandInvSlot]==null){  // nothing in the right hand to place: the off hand item, if any, goes back to it
			HACKunPlaceLeftHand();
			return;
		}
		// Remembers the previous off-hand slot, if any, so the two hands can swap.
		int oldLeftSlot = -1;
		if(leftHandInvSlot>=0){
			Debug.Log ("There was something in the left hand at slot "+leftHandInvSlot);
			items[leftHandInvSlot].transform.SetParent(rightHand);   //attach it to the right hand
			items[leftHandInvSlot].transform.position = rightHand.transform.position; //sync it
			items[leftHandInvSlot].transform.rotation = rightHand.transform.rotation; //sync it
			oldLeftSlot = leftHandInvSlot;
		}
		
		// The held item becomes the off-hand item; with an earlier off-hand item the right hand
		// takes that one, which is a straight swap.
		leftHandInvSlot = rightHandInvSlot;
		if(oldLeftSlot >= 0){
			rightHandInvSlot = oldLeftSlot;
			Debug.Log ("Right hand swapped to "+rightHandInvSlot);
		}
		
		items[leftHandInvSlot].transform.SetParent(leftHand);   //attach it to the left hand
		items[leftHandInvSlot].transform.position = leftHand.transform.position; //sync it
		items[leftHandInvSlot].transform.rotation = leftHand.transform.rotation;
		items[leftHandInvSlot].SetActive(true);
		
		// With no earlier off-hand item both indices now match, so invSlotUp picks another filled
		// slot for the right hand. If there is none, both hands keep pointing at the same slot.
		if(rightHandInvSlot==leftHandInvSlot){
			invSlotUp(rightHandInvSlot);
		}
		refreshSelectedItem();
	}
	
	
	
	/// <summary>
	/// Moves the off-hand item back to the right hand and selects it; with no off-hand item it only
	/// refreshes and syncs.
	/// </summary>
	void HACKunPlaceLeftHand(){
		if(leftHandInvSlot>=0){
			items[leftHandInvSlot].transform.SetParent(rightHand);   //attach it to the right hand
			items[leftHandInvSlot].transform.position = rightHand.transform.position; //sync it
			items[leftHandInvSlot].transform.rotation = rightHand.transform.rotation; //sync it
			rightHandInvSlot = leftHandInvSlot;
			leftHandInvSlot = -1;
		}
		refreshSelectedItem();
		CmdSyncHeld(rightHandInvSlot,leftHandInvSlot); // network sync
	}

	//used for our current botched block pickup storage function
	void radiusPickup(){
		Debug.Log ("FANT^AZMAGORIA!");
		
		
		
		// Collects every collider within 3 units of the player's position.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position,3);  //get colliders in a radius
		int i = 0;
		Debug.Log (hitColliders.Length);
		// Only the first unstored pickup found is taken, so one press picks up at most one item.
		while (i< hitColliders.Length){
			Debug.Log (hitColliders[i]);
			if(hitColliders[i].gameObject.GetComponentInParent<BG_Item_Pickup>()!=null&&!hitColliders[i].gameObject.GetComponentInParent<BG_Item_Pickup>().stored){
				// Marked stored at once so later checks, here or on other players, skip it.
				hitColliders[i].gameObject.GetComponentInParent<BG_Item_Pickup>().stored = true;  // block that item from being stored by anyone else if its not already in play
				Debug.Log("Inventorying something");
				//item's local pickup in inventory thyself
				hitColliders[i].GetComponentInParent<BG_Item_Pickup>().pickMeUpInside(GetComponent<NetworkIdentity>().netId);
				// Sends the item's and this player's network ids so other clients can store the
				// same item for the same player.
				CmdPickupNotify(hitColliders[i].GetComponentInParent<NetworkIdentity>().netId, GetComponent<NetworkIdentity>().netId); // sync the item stored between clients
				
				break;
			}
			i++;
		}
	}

	[Command]
	void CmdPickupNotify(NetworkInstanceId netId, NetworkInstanceId playerInID){
		RpcPickupNotify(netId, playerInID);
	}

	[ClientRpc]
	void RpcPickupNotify(NetworkInstanceId netId, NetworkInstanceId playerInID){
		if(!isLocalPlayer){
			// Other clients look up their own copy of the item and have it store itself for the
			// player named by playerInID.
			ClientScene.FindLocalObject(netId).GetComponent<BG_Item_Pickup>().InventoryThyself(playerInID);
		} 
	}
	#endregion
}
