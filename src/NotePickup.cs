/*
 * Note inventory item that reports itself as a note and can open the note view as soon as it is
 * picked up.
 */
using UnityEngine;

public class NotePickup : InventoryObject
{
	public int			m_whichNote;
	public bool			m_showStartObjective;
	public int			m_whichSecondaryNoteElement = -1;
	public eWhichMap	m_whichMapReplacement;
	public bool			m_viewOnPickup;
	public AudioClip	m_narrationClip;

	/// <summary>
	/// Returns true only when m_viewOnPickup opened the note. Pickup text is hidden first so it
	/// does not show over the note.
	/// </summary>
	public bool OnNotePickup()
	{
		bool returnVal = false;
	
		if( m_viewOnPickup )
		{
			HUDManager hudManager = HUDManager.GetHudManager();
			
			hudManager.HideAllPickupText();
			
			hudManager.ShowNote( false );
			
			returnVal = true;
		}
		
		return returnVal;
	}
	
	public override bool IsNote()
	{
		return true;
	}		
}
