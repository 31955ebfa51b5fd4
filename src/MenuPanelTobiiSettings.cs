using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Eye-tracker settings panel. Outside an eye-tracker build, the master checkbox and every toggle
/// in m_tobiiAllButtons are hidden.
/// </summary>
public class MenuPanelTobiiSettings : UIPanel {

	//Go Back buttons
	public Button m_returnToSettingsMenu;

	//Constant checkboxes
	public Toggle m_tobiiOnCheckbox;
	public Toggle m_tobiiTutorialCheckbox;
	
	//Grayed out if Tobii is off
	public Toggle m_tobiiAimingCheckbox;
	public Toggle m_tobiiCeilingsCheckbox;
	public Toggle m_tobiiCleanUICheckbox;
	public Toggle m_tobiiLookAroundCheckbox;
	public Toggle m_tobiiSightConesCheckbox;
	public Toggle m_tobiiUseableGlowCheckbox;

	public Toggle[] m_tobiiAllButtons;


	TobiiManager m_tobiiManager;

	protected override void Awake ()
	{
		GameObject centralSystemsObject = GameObject.FindGameObjectWithTag ("CentralSystems");
		m_tobiiManager = centralSystemsObject.GetComponent<TobiiManager> ();
		
		base.Awake();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void PanelInitialize ()
	{
		//sets us to our current settings
		SetAllSettings ();
		// SetAllSettings runs whatever the build type, so every checkbox field must be assigned
		// even when the panels are hidden.
		if (m_tobiiManager.IsTobiiBuild())
		{
			//set our tobii on box active
			m_tobiiOnCheckbox.gameObject.SetActive(true);
			//set all other buttons active
			for (int i = 0; i < m_tobiiAllButtons.Length; i++)
			{
				m_tobiiAllButtons[i].gameObject.SetActive(true);
			}
		}
		else
		{
			//set our tobii on box off
			m_tobiiOnCheckbox.gameObject.SetActive(false);
			//set all other buttons off
			for (int i = 0; i < m_tobiiAllButtons.Length; i++)
			{
				m_tobiiAllButtons[i].gameObject.SetActive(false);
			}
		}
		
		//call this at the end :)
		base.PanelInitialize ();
	}

	public override void PanelCleanUp ()
	{
		base.PanelCleanUp ();
	}

	/// <summary>
	/// The sub-options follow the saved master flag, not the live checkbox. Call this again after
	/// m_tobiiOn changes so they stay in step.
	/// </summary>
	public void ResetTobiiCheckboxes()
	{
		//Turn all boolean buttons on or off
		for (int i = 0; i < m_tobiiAllButtons.Length; i++)
		{
			// If the master checkbox is in this array, it would grey itself out too when the
			// feature is off.
			m_tobiiAllButtons[i].interactable = m_savedSettings.m_tobiiOn;
		}
	}

	public void SetAllSettings()
	{
		m_tobiiOnCheckbox.isOn = m_savedSettings.m_tobiiOn;
		m_tobiiTutorialCheckbox.isOn = m_savedSettings.m_tobiiTutorialOn;
		m_tobiiAimingCheckbox.isOn = m_savedSettings.m_tobiiAiming;
		m_tobiiCeilingsCheckbox.isOn = m_savedSettings.m_tobiiCeilings;
		m_tobiiCleanUICheckbox.isOn = m_savedSettings.m_tobiiCleanUI;
		m_tobiiLookAroundCheckbox.isOn = m_savedSettings.m_tobiiLookAround;
		m_tobiiSightConesCheckbox.isOn = m_savedSettings.m_tobiiSightCones;
		m_tobiiUseableGlowCheckbox.isOn = m_savedSettings.m_tobiiUseableGlow;

		ResetTobiiCheckboxes();
	}

}
