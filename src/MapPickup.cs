/*
 * Map inventory item carrying its sprite, quadrants and a priority returned by GetMapPriority.
 * AddMapMarkers puts HUD markers on the NPCs its flags select.
 */
using UnityEngine;

public class MapPickup : InventoryObject
{
	public eWhichMap	m_whichMapReplacement;
	public Sprite		m_mapSprite;
	public eMapQuadrants m_myQuadrant;
	public eMapQuadrants m_highlightQuadrant;
	public string m_highlightQuadrantStringOverride;
	public bool			m_showAlexLocation;
	public bool			m_showIsaacLocation;
	public bool			m_showRebeccaLocation;
	public int			m_mapPriority = 10;
	
	public override int GetMapPriority()
	{
		return m_mapPriority;
	}
	
	public void AddMapMarkers( HUDManager hudManager, LevelSpawnController spawnController, PPAchievementsManager achievementsManager, PPStrings strings )
	{
		if( m_showAlexLocation && spawnController.m_NPCAlex != null )
		{
			hudManager.AddMapMarker( spawnController.m_NPCAlex.gameObject, strings.GetNPCNameString( NPCName.Alex ), hudManager.m_alexMarkerColor );
		}
		
		if( m_showIsaacLocation || m_showRebeccaLocation )
		{
			// Called before m_NPCIsaac and m_NPCRebecca are read, and only when one of them is
			// wanted.
			spawnController.DoIsaacRebeccaOurList();
		}
		
		if( m_showIsaacLocation && spawnController.m_NPCIsaac != null )
		{
			// The map-upgrade achievement is counted only when an Isaac marker is actually added.
			achievementsManager.AchievementTypeCompleted( eAchievementStats.MapUpgrades );
			hudManager.AddMapMarker( spawnController.m_NPCIsaac.gameObject, strings.GetNPCNameString( NPCName.Isaac ), hudManager.m_walkersMarkerColor );
		}
		
		if( m_showRebeccaLocation && spawnController.m_NPCRebecca != null )
		{
			hudManager.AddMapMarker( spawnController.m_NPCRebecca.gameObject, strings.GetNPCNameString( NPCName.Rebecca ), hudManager.m_walkersMarkerColor );
		}
	}
}
