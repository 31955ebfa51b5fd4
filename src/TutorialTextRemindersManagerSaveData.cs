/*
 * Serializable holder for the tutorial-text on/off flag that TutorialTextRemindersManager saves
 * and restores.
 */
using System;

[Serializable]
public class TutorialTextRemindersManagerSaveData {
	
	public bool m_tutorialTextOn;
	
	public TutorialTextRemindersManagerSaveData()
	{
		
	}
	
	public TutorialTextRemindersManagerSaveData( bool tutorialTextOn )
	{
		m_tutorialTextOn = tutorialTextOn;
	}
}
