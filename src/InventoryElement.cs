/*
 * Binds one inventory slot to a UI row made of name text, icon and equip marker. SetInventoryItem
 * builds the label from the localized name plus either the ammo count for guns or a quantity above
 * one, then sets the sprite and tint and activates the row. Clear blanks the text and sprite
 * without hiding anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryElement {

	public UnityEngine.UI.Text 	m_text;
	public UnityEngine.UI.Image m_image;
	public UnityEngine.UI.Image m_equipIcon;

 
	public void SetInventoryElementActive(bool activeState, bool equipped = false) {
		m_text.gameObject.SetActive (activeState);
		m_image.gameObject.SetActive (activeState);
		m_equipIcon.gameObject.SetActive (equipped);
	}

	public void Clear() {
		m_text.text = string.Empty;
		m_image.sprite = null;
	}

	public void SetInventoryItem(InventoryObjectSlot inventoryObject, PlayerInventory playerInventory, PPStrings ppStrings) {
		m_text.text = ppStrings.GetInventoryObjectNameString (inventoryObject.m_object.m_objectNameEnum);


		// The ammo array index depends on the gun test that matches first: pistol 0, rifle 1,
		// IsPoisonDart 2, shotgun 3, IsTranqRifleDart 4.
		if (inventoryObject.m_object.IsGun ()) {
			// Guns show their ammo count and ammo type.
			GunInHand g = (GunInHand)inventoryObject.m_object;
			int ammo = 0;
			string ammoName;
			if (g.IsRifle ()) {
				ammo = playerInventory.mv_gunAmmoCurrent [1];
				ammoName = ppStrings.BULLETS;
				// The singular noun is used only for exactly one; 0 or 3 take the plural.
				if (ammo == 1) {
					ammoName = ppStrings.BULLET;
				}
			} else if (g.IsShotgun ()) {
				ammo = playerInventory.mv_gunAmmoCurrent [3];
				ammoName = ppStrings.SHELLS;
				if (ammo == 1) {
					ammoName = ppStrings.SHELL;
				}
			} else if (g.IsPoisonDart ()) {
				ammo = playerInventory.mv_gunAmmoCurrent [2];
				ammoName = ppStrings.DARTS;
				if (ammo == 1) {
					ammoName = ppStrings.DART;
				}
			} else if (g.IsTranqRifleDart ()) {
				ammo = playerInventory.mv_gunAmmoCurrent [4];
				ammoName = ppStrings.DARTS;
				if (ammo == 1) {
					ammoName = ppStrings.DART;
				}
			} else if (g.IsPistol ()) {
				ammo = playerInventory.mv_gunAmmoCurrent [0];
				ammoName = ppStrings.BULLETS;
				if (ammo == 1) {
					ammoName = ppStrings.BULLET;
				}
			} else {
				Debug.LogError ("Un-implemented ammo type!");
				ammoName = ppStrings.BULLETS;
			}
			m_text.text += " (" + ammo + " " + ammoName + ")";
		} 
		else if(inventoryObject.m_slotQuantity > 1) {
			// Show quantity.
			m_text.text += " (x" + inventoryObject.m_slotQuantity + ")";
		}
		m_image.sprite = inventoryObject.m_object.m_sprite;
		m_image.color = inventoryObject.m_object.m_spriteColor;

		// The equip marker shows only when the slot is equipped.
		SetInventoryElementActive (true, inventoryObject.m_equipped);

	} // SetInventoryItem

	public void SetColor(Color newColor) {
		m_text.color = newColor;
	}

} // public class InventoryElement
