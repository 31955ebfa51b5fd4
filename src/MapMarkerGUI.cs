/*
 * Pairs a HUD image and text into a map marker for one world object. Both start hidden, and the
 * text is stored upper-cased. ShowMarker asks HUDManager for a screen position on the given map
 * and puts the text on the image. MapMarkerGUISaveData keeps the text, the tracked object's unique
 * save ID, its colour as Float4, its size and its offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapMarkerGUI
{
	public Image		m_markerImage;
	public Text			m_markerText;
	public GameObject 	m_trackedObjectInWorld;
	public Vector2		m_objectPositionOffset;
	public eMapMarkerSize	m_markerSize;
	
	private HUDManager	m_hudManager;
	
	public MapMarkerGUI( Image theImage, Text theText, GameObject objToTrack, Vector2 objectPositionOffset, string theString, eMapMarkerSize markerSize )
	{
		m_markerImage = theImage;
		m_markerImage.gameObject.SetActive( false );
		m_markerText = theText;
		// Stored upper-cased, so IsMarkerText must be given upper-case text: "ALEX" matches but
		// "Alex" does not.
		m_markerText.text = theString.ToUpper();
		m_markerText.gameObject.SetActive( false );
		m_trackedObjectInWorld = objToTrack;
		m_objectPositionOffset = objectPositionOffset;
		m_markerSize = markerSize;
		m_hudManager = HUDManager.GetHudManager();
	}
	
	public void ShowMarker( MapPickup mapToUse )
	{
		// Unity's null check also catches a destroyed tracked object, and in that case the marker
		// stays in its current visibility.
		if( m_trackedObjectInWorld != null )
		{
			m_markerImage.transform.position = m_hudManager.PositionMapElement( mapToUse, m_trackedObjectInWorld, m_objectPositionOffset );
			
			m_markerText.transform.position = m_markerImage.transform.position;
			
			m_markerImage.gameObject.SetActive( true );
			m_markerText.gameObject.SetActive( true );
		}
	}
	
	public bool IsMarkerText( string mapMarkerText )
	{
		return m_markerText.text == mapMarkerText;
	}
	
	public void HideMarker()
	{
		m_markerImage.gameObject.SetActive( false );
		m_markerText.gameObject.SetActive( false );
	}
}

[System.Serializable]
public class MapMarkerGUISaveData
{
	public string	m_text;
	public int		m_objectToTrackUniqueID;
	public Float4	m_color;
	public eMapMarkerSize m_markerSize;
	public Vector2	m_objectPositionOffset;
	
	public MapMarkerGUISaveData( string text, GameObject objectToTrack, Color color, eMapMarkerSize markerSize, Vector2 objectPositionOffset )
	{
		m_text = text;
		// Stores an ID instead of the GameObject so the reference can be saved.
		m_objectToTrackUniqueID = UniqueSaveIDManager.GetUniqueSaveID( objectToTrack );
		m_color = new Float4( color );
		m_markerSize = markerSize;
		m_objectPositionOffset = objectPositionOffset;
	}
}
