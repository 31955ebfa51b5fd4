using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu. Continue works only for a save made with the current save-game version;
/// UIController.MainMenuItemNewGame asks before erasing when it does.
/// </summary>
public class MenuPanelMainMenu : UIPanel {

	public Button m_continueButton;

	public override void PanelInitialize ()
	{
		// m_savedGameAvailableID holds the version of the last save, or -1 when there is none.
		m_continueButton.interactable = (m_savedSettings.m_savedGameAvailableID == SavedSettings.m_currentSaveGameVersion);

		//call this at the end :)
		base.PanelInitialize ();
	}
}
