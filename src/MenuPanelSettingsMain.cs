using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Main settings panel. Base initialisation and the selection restore run last, after every
/// control's visibility and state are final.
/// </summary>
public class MenuPanelSettingsMain : UIPanel {

	public Button m_returnToMainMenu;
	public Button m_returnToInGameMenu;
	public Button m_gotoTobiiSettings;
	public Button m_gotoGraphicsSettings;

	public Toggle m_tutorialTextCheckbox;
	public Slider m_volumeSlider;
	public Slider m_musicVolumeSlider;
	public Slider m_sfxVolumeSlider;
	public Slider m_paVoicesVolumeSlider;
	public Slider m_conversationVolumeSlider;
	public Toggle m_subtitlesCheckbox;
	public Toggle m_autoZoomCheckbox;
	public Toggle m_mouseMovementCheckbox;
	public Toggle m_traditionalViewAndSprintButtonsCheckbox;
	public Dropdown m_languageDropdown;

	protected WN_UIInputAdapter m_UIInput;

	MusicManager m_musicManager;

	TobiiManager m_tobiiManager;

	protected override void Awake ()
	{
		GameObject gameControllerObject = GameObject.FindGameObjectWithTag ("GameController");
		m_musicManager = gameControllerObject.GetComponent<MusicManager>();

		GameObject centralSystemsObject = GameObject.FindGameObjectWithTag ("CentralSystems");
		m_tobiiManager = centralSystemsObject.GetComponent<TobiiManager> ();
		
		base.Awake();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void PanelInitialize ()
	{
		m_UIInput = m_myUIController.GetComponent<WN_UIInputAdapter>();

		// The dropdown is rebuilt with one option per eLanguages value, in enum order. Its value
		// index is cast straight back to eLanguages, so the option order must match the enum.
		m_languageDropdown.Hide ();
		m_languageDropdown.options.Clear ();
		for (int i = 0; i < (int)eLanguages.count; i++)
		{
			m_languageDropdown.options.Add (new Dropdown.OptionData(m_strings.GetLanguageString ((eLanguages)i)));
		}

		//sets us to our current settings
		SetAllSettings ();

		if (m_debugCheats.m_testSwitchButtons) {
			//Test our traditional view and sprint buttons
			m_traditionalViewAndSprintButtonsCheckbox.gameObject.SetActive(true);
		} else {
			//Hide our traditional view and sprint buttons
			m_traditionalViewAndSprintButtonsCheckbox.gameObject.SetActive(false);
		}

		m_gotoGraphicsSettings.gameObject.SetActive (true);

		if (!m_debugCheats.m_disableMouseControlOption)
		{
			m_mouseMovementCheckbox.gameObject.SetActive(true);
		}
		else
		{
			m_mouseMovementCheckbox.gameObject.SetActive(false);
		}

		m_gotoTobiiSettings.gameObject.SetActive (true);

		// The eye-tracker settings button always stays visible, but it only works in an
		// eye-tracker build with a device connected.
		if (m_tobiiManager.IsTobiiBuild () && m_tobiiManager.TobiiConnected())
		{
			//enable if connected while in tobii build
			m_gotoTobiiSettings.interactable = true;
		}
		else
		{
			//disable if either tobii isn't connected or not in tobii build
			m_gotoTobiiSettings.interactable = false;
		}

		if (m_debugCheats.m_dontAllowSubtitles)
		{
			//disable checkbox
			m_subtitlesCheckbox.interactable = false;

			//desaturate color text
			Text subtitleText = m_subtitlesCheckbox.GetComponentInChildren<Text> ();
			// Making the toggle non-interactable doesn't grey its label, so the label is given the
			// disabled colour by hand.
			subtitleText.color = m_subtitlesCheckbox.colors.disabledColor;
		}

		if (m_debugCheats.m_dontAllowLanguages)
		{
			m_languageDropdown.interactable = false;
			m_languageDropdown.gameObject.SetActive(false);
		}
		//either show go back to main menu, or show go back to game's pause menu.
		//these are mutually exclusive
		if (m_centralManager.InMiddleOfGame())
		{
			m_returnToMainMenu.gameObject.SetActive(false);
			m_returnToInGameMenu.gameObject.SetActive (true);
		}
		else
		{
			m_returnToMainMenu.gameObject.SetActive(true);
			m_returnToInGameMenu.gameObject.SetActive (false);
		}

		//call this at the end :)
		base.PanelInitialize ();

		//hack to make sure right button is selected
		if (m_myUIController.m_previousSelection != null) {
			m_myUIController.m_previousSelection.Select ();
			m_myUIController.m_previousSelection = null;
		}
	}

	public override void PanelCleanUp ()
	{
		m_languageDropdown.Hide ();
		base.PanelCleanUp ();
	}
		

	/// <summary>
	/// The selection is cleared while values are written and is never restored in this method.
	/// </summary>
	public void SetAllSettings()
	{

		GameObject centralSystemsObject = GameObject.FindGameObjectWithTag("CentralSystems");
		EventSystem eventSystem = centralSystemsObject.GetComponent<EventSystem>();
		GameObject eventSystemGameObject = eventSystem.currentSelectedGameObject;
		eventSystem.SetSelectedGameObject (null);

		//Set all the settings in the options menu.
		//Do this separate to be able to do it mid-game
		m_tutorialTextCheckbox.isOn = m_savedSettings.m_tutorialTextOn;

		//set, then manually call change function because no callback on change
		m_volumeSlider.normalizedValue = m_musicManager.GetMasterVolume();
		UIController.UpdateSliderTextValue( m_volumeSlider);

		//set, then manually call change function because no callback on change
		m_conversationVolumeSlider.normalizedValue = m_musicManager.GetConversationVolume();
		UIController.UpdateSliderTextValue (m_conversationVolumeSlider);
		
		//set, then manually call change function because no callback on change
		m_sfxVolumeSlider.normalizedValue = m_musicManager.GetSFXVolume();
		UIController.UpdateSliderTextValue( m_sfxVolumeSlider);

		//set, then manually call change function because no callback on change
		m_paVoicesVolumeSlider.normalizedValue = m_musicManager.GetPAVoicesVolume();
		UIController.UpdateSliderTextValue( m_paVoicesVolumeSlider);

		//set, then manually call change function because no callback on change
		m_musicVolumeSlider.normalizedValue = m_musicManager.GetMusicVolume();
		UIController.UpdateSliderTextValue( m_musicVolumeSlider);

		m_subtitlesCheckbox.isOn = m_savedSettings.m_subtitlesOn;
		m_autoZoomCheckbox.isOn = m_savedSettings.m_doAutoZoom;
		m_mouseMovementCheckbox.isOn = m_savedSettings.m_orientToMouseMovementTankOn;
		m_traditionalViewAndSprintButtonsCheckbox.isOn = m_savedSettings.m_traditionalViewAndSprintButtons;
		// This runs after the options are rebuilt in PanelInitialize. Setting it earlier would
		// index a list that is empty or stale.
		m_languageDropdown.value = (int) m_savedSettings.mv_currentLanguage;

	}

	/// <summary>
	/// The language is read from the dropdown's own value, not the index passed in. Any language
	/// other than English forces subtitles on, both in the saved settings and in the checkbox.
	/// </summary>
	public void OnLanguageDropdownChanged(int index)
	{
		eLanguages currentSelectedEnum = (eLanguages)m_languageDropdown.value;

		m_strings.SetLocalizationLanguage (currentSelectedEnum, false);

		//Turn subtitles on if we change from English
		if (currentSelectedEnum != eLanguages.English) {
			m_savedSettings.m_subtitlesOn = true;
			m_subtitlesCheckbox.isOn = true;
		}

		m_UIInput.OnDropdownChanged (index);
	}
}
