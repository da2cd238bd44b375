/*
 * Spawns flying item icons over the UI. An instance sitting on the MasterUI object registers
 * itself and the prefab statically for the static overload, then stops. Any other instance finds
 * the bag and MasterUI and reads the player inventory. It then collects the InventoryUISlot of
 * each hotbar child, then each bag child, into uiSlot. The instance CreateAnimatedItem flies an
 * icon from this object's position to the last edited slot when the bag is open, or to the bag
 * otherwise. The static overload flies between given positions over one second.
 */
using System;
using System.Collections.Generic;
using BelowTheStone.InventorySystem;
using BelowTheStone;
using UnityEngine;
using UnityEngine.UI;

	public class AnimatedItemUIController : MonoBehaviour
	{
		[SerializeField]
		private Transform prefab;

		[Header("Refferance assignment")]

		//child list object is a script i created to get handles on children object in the editor. very usefull!.
		//I orignally used the object hiearichal array, but its kindof weird because unity uses a C++ wrapper, serializing an array does not work correctly without this
		[SerializeField]
		private ChildObjectList hotBarSlots = default;

		[SerializeField]
		private ChildObjectList bagSlots = default;

		[SerializeField]
		private GameObject bag, instanceLocation;

		private Inventory playerInv;

		//for reasons I forgot we have these statics
		private static AnimatedItemUIController current;
		private static GameObject animatedItemPrefab;

		private void Start()
		{

			// Only the instance on the MasterUI object takes this early return, so its uiSlot list
			// stays empty and its bag and playerInv are not set.
			instanceLocation = GetComponent<MasterUI>()?.gameObject;
			
			if(instanceLocation != null)
			{
				current = this;
				animatedItemPrefab = this.prefab.gameObject;

				return;
			} 
			
			// hardcoded bag setup
			if(bag == null)
			{
				// Defaults the bag to the parent of the bag slot container.
				bag = bagSlots.transform.parent.gameObject;
			}

			if(instanceLocation == null)
			{
				instanceLocation = FindObjectOfType<MasterUI>().gameObject;
			}

			playerInv = Game.SessionData.PlayerInventory.MainInventory;

			// child list obejct provides a list of the children in the editor. But we need a componetInChildren because its a ui object
			foreach (GameObject go in hotBarSlots.ChildList)
			{
				uiSlot.Add(go.GetComponentInChildren<InventoryUISlot>());
			}

			foreach(GameObject go in bagSlots.ChildList)
			{
				uiSlot.Add(go.GetComponentInChildren<InventoryUISlot>());
			}


		}

		/// <summary>
		/// GOAL: Instantiate a UI object <para/>
		/// 1. Check to see if the passed sprite parameter is empty. Invalid parameters abord the operation
		/// 2. Initialize the position to move towards to a screen specific position.
		/// 3. Instantiate the animated UI object and set parent to our the instance loction game object. 
		/// 4. Set the Image Sprite component to the passed sprite. Then finally set the destination and set as last sibling. Sibling placement is critical because it will be 
		/// drawn over using its logic
		///
		/// </summary>
		/// <param name="itemSprite"></param>
		public void CreateAnimatedItem(Sprite itemSprite)
		{
			//sanity check
			if(itemSprite == null)
			{
				// Throws before anything is instantiated, so a null sprite leaves no stray object.
				throw new ArgumentNullException();
			}

			//step 1
			Vector2 destination = DestinationSlotPos();

			//step 2
			Transform aniObject = Instantiate(prefab, transform.position, Quaternion.Euler(0, 0, 0), instanceLocation.transform);

			//step 3
			aniObject.SetAsLastSibling();
			aniObject.GetComponent<Image>().sprite = itemSprite;
			// Set right after Instantiate, before the new object's Start runs and records its
			// start position.
			aniObject.GetComponent<AnimatedItemUI>().SetDestination(destination);

		
		}

		//this overload allows you to specify move to and from positions relative to screen
		public static void CreateAnimatedItem(Sprite itemSprite, Vector2 startPosition, Vector2 endPosition)
		{
			// animatedItemPrefab and current are set only by an instance whose Start found
			// MasterUI on its own object; until then this overload has nothing to spawn from.
			if( animatedItemPrefab == null)
			{
				Debug.LogError("CreateAnimatedItem Won't work becuase we don't have a reference to the prefab!");
				return;
			}

			//sanity check
			if (itemSprite == null)
			{
				throw new ArgumentNullException();
			}

			//same as above
			GameObject aniObject = Instantiate(animatedItemPrefab, startPosition, Quaternion.Euler(0, 0, 0), current.instanceLocation.transform);

			aniObject.transform.SetAsLastSibling();
			aniObject.GetComponent<Image>().sprite = itemSprite;

			AnimatedItemUI script = aniObject.GetComponent<AnimatedItemUI>();
			script.SetDestination(endPosition);
			// Makes the flight last 1 second; this must happen before the spawned object's Start
			// builds its timer.
			script.SetDelay(1);

		

		}



		//list that holds the slots the inventory is probably going to place in.
		//the list is size 28 because of 7 (hotbar) slots * 4 bag slots
		private List<InventoryUISlot> uiSlot = new List<InventoryUISlot>(28);

		/// <summary>
		/// Meant for use after the item is moved into the bag. This function basically just trys to search for the best match in the lastItemChanged variable in ItemAddRemove.cs <para/>
		/// </summary>
		/// <returns> (Vector2) first match instance</returns>
		private Vector2 DestinationSlotPos()
		{
			// For example, with the bag open and index 9, the icon flies to uiSlot[9]'s item
			// transform. With the bag closed, it flies to the bag's position whatever the index.
			int index = InventoryUtil.lastSlotEditedIndex;
			
				//If the bag is visible
				if(bag.gameObject.activeInHierarchy)
				{
					return uiSlot[index].ItemTransform.position;
				}

				//If not
				else
				{
				//Send it to the first index (bag)
					return bag.transform.position;
				}
			
		}

	}
