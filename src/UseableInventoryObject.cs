/*
 * Base for items that can be used from the inventory, optionally right on pickup. Subclasses apply
 * their effect and then call UseInventoryObject here for the use text and sound.
 */
using UnityEngine;

public class UseableInventoryObject : InventoryObject
{
	public bool			m_useOnPickup;
	public AudioClip	m_objectUseSound;
	public float		m_objectUseSoundVolume = 0.4f;
	
	public bool OnPickup( bool supressUseText = false )
	{
		if( m_useOnPickup )
		{
			UseInventoryObject( true, supressUseText, false );
		}
		
		// Returns whether the item was used on pickup.
		return m_useOnPickup;
	}
	
	public override bool IsUseableNow()
	{
		return true;
	}
	
	public virtual bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		HUDManager hudManager = HUDManager.GetHudManager();
		
		// Suppressing the use text also silences the use sound.
		if( !suppressUseText )
		{
			hudManager.ShowInventoryUseText( this, usedOnPickup );
			
			if( m_objectUseSound != null )
			{
				GameObject player = GameObject.FindGameObjectWithTag( "Player" );
				PlayerCore playerCore = player.GetComponent<PlayerCore>();
				playerCore.PlayAudioClipOnMe( m_objectUseSound, m_objectUseSoundVolume, 128 );
			}
		}
		
		// Always false here; overrides in HealthPickup and PlayerInventorySackPickup also return
		// false.
		return false;
	}
}
