/*
 * Describes one starting inventory entry: which object, how many, and how it is named and drawn.
 */
using UnityEngine;

public class StartingInventorySet : MonoBehaviour
{
	public InventoryObject 		m_objectToAdd;
	public bool					m_useRightAway;
	public bool					m_alwaysShow;
	public int					m_quantity = 1;
	public string				m_alternateName = string.Empty;
	
	public void GetNameAndDescription( ref string name, ref string description, PPStrings ppStrings )
	{
		m_objectToAdd.GetNameAndDescription( ref name, ref description, ppStrings );
		
		// Example: m_quantity 2 of an object with m_quantity 3 gives 6, shown as " (x6)" after the
		// name.
		int realQuantity = m_quantity * m_objectToAdd.m_quantity;
		
		// A secondary object's name and description replace the primary's.
		if( m_objectToAdd.SecondaryObject() != null )
		{
			m_objectToAdd.SecondaryObject().GetNameAndDescription( ref name, ref description, ppStrings );
		}
		
		// If we have more than one of something, show the number
		if( realQuantity > 1 )
		{
			name = name + " (x" + realQuantity + ")";
		}
		
		// A non-empty alternate name replaces the whole name, quantity suffix included.
		if( m_alternateName != string.Empty )
		{
			name = m_alternateName;
		}
	}
	
	public virtual Sprite GetSprite()
	{
		// The secondary object's sprite is used when present, as GetColor does with the colour.
		Sprite returnSprite = m_objectToAdd.m_sprite;
		if( m_objectToAdd.SecondaryObject() != null )
		{
			returnSprite = m_objectToAdd.SecondaryObject().m_sprite;
		}
		
		return returnSprite;
	}
	
	public Color GetColor()
	{
		Color returnColor = m_objectToAdd.m_spriteColor;
		if( m_objectToAdd.SecondaryObject() != null )
		{
			returnColor = m_objectToAdd.SecondaryObject().m_spriteColor;
		}
		
		return returnColor;
	}
}
