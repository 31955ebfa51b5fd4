/*
 * Holds the shared data for a pickup item (names, texts, sprite, colour, quantity, grab sound). It
 * hands itself to PlayerInventory when the player touches it or when ObjectGetsPickedUp is called.
 * The virtual queries return defaults (false, null, -1) that subclasses override to mark notes,
 * maps, guns and so on.
 */
using UnityEngine;

public class InventoryObject : MonoBehaviour
{
	public AudioClip	m_objectGrabSound;
	public float 		m_objectGrabSoundVolume = 1.0f;
	public string 		m_objectName;
	public eInventoryName m_objectNameEnum;
	public string 		m_pickupText;
	public string 		m_useText;
	public eInventoryUseText	m_useTextEnum;
	public string 		m_descriptionText;
	public bool			m_combineInInventory = true;
	public bool			m_alwaysForceAnnouncementText;
	public eInvObjectSpecialType m_specialType;
	public Sprite		m_sprite;
	public bool			m_spawnFixedForDemoOnly;
	public Color		m_spriteColor = Color.white;
	/// <summary>
	/// Units given per pickup; StartingInventorySet multiplies it by its own quantity.
	/// </summary>
	public int			m_quantity = 1;
	
	private GameObject	m_player;
	
	[Header("Replacement Objects - evaluated in THIS order")]
	public InventoryObject		m_replaceIsaacLightRebLight;
	public InventoryObject		m_replaceIsaacLightRebDark;
	public InventoryObject		m_replaceIsaacDarkRebLight;
	public InventoryObject		m_replaceIsaacDarkRebDark;
	public InventoryObject		m_replacementIsaacLight;
	public InventoryObject		m_replacementIsaacDark;
	public InventoryObject		m_replacementRebeccaLight;
	public InventoryObject		m_replacementRebeccaDark;
	public InventoryObject		m_replacementLight;
	public InventoryObject		m_replacementMixed;
	public InventoryObject		m_replacementDark;
	public InventoryObject		m_replacementIsaacAffair;
	public InventoryObject		m_replacementRebeccaAffair;
	
	void Awake()
	{
		// Cached once; OnTriggerEnter compares colliders against this exact object.
		m_player = GameObject.FindGameObjectWithTag( "Player" );
	}
	
	public void ObjectGetsPickedUp( GameObject player, bool playSound, int quantityOverride = 0, bool displayPickupText = true )
	{
		PlayerCore playerCore = player.GetComponent<PlayerCore>();
		PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();
		
		if( playSound )
			playerCore.PlayAudioClipOnMe( m_objectGrabSound, m_objectGrabSoundVolume, 128 );
		
		int realQuantity = m_quantity;
		// Zero means no override. For example, m_quantity 1 with an override of 3 picks up 3, and
		// with an override of 0 it picks up 1.
		if( quantityOverride != 0 )
		{
			realQuantity = quantityOverride;
		}
		
		playerInventory.PickupObject( this, realQuantity, displayPickupText );
	}
	
	public virtual string GetPickupText( PPStrings strings )
	{
		return strings.GetInventoryObjectNameString( m_objectNameEnum );
	}

	void OnTriggerEnter( Collider other )
	{
		if( other.gameObject == m_player )
		{
			ObjectGetsPickedUp( m_player, true, 0, true );
			
			// The pickup's GameObject is destroyed right after being handed to the inventory, so
			// each trigger pickup happens once.
			Destroy (this.gameObject);
		}
	}
	
	public virtual Sprite GetSprite()
	{
		return m_sprite;
	}
	
	public virtual InventoryObject SecondaryObject()
	{
		return null;
	}
	
	public virtual void GetNameAndDescription( ref string name, ref string description, PPStrings strings )
	{
		name = strings.GetInventoryObjectNameString( m_objectNameEnum );
		description = strings.GetInventoryObjectDescriptionString( m_objectNameEnum );
	}
	
	public virtual bool IsNote()
	{
		return false;
	}

	public virtual bool IsCostume()
	{
		return false;
	}
	
	public virtual bool IsChloroform()
	{
		return false;
	}
	
	public virtual bool IsGun()
	{
		return false;
	}
	
	public virtual bool IsAmmo()
	{
		return false;
	}

	public virtual bool IsEquipable()
	{
		return false;
	}
	
	public virtual bool EquipAllAtOnce()
	{
		return false;
	}
	
	public virtual bool IsUseableNow()
	{
		return false;
	}
	
	public virtual void Unequip()
	{
	}
	
	public virtual int GetMapPriority()
	{
		// Default -1; MapPickup returns its own m_mapPriority instead.
		return -1;
	}
}
