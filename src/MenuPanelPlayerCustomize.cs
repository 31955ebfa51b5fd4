/*
 * Lets the player pick a gender and skin shade from a grid of buttons whose index is gender times
 * the shade count plus shade. For example, with 3 shades, index 4 means gender 1 and shade 1.
 * PanelInitialize tints each button with its shade and selects the button for the current
 * character, and HandleFinalSelection turns the focused button back into a gender and shade.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuPanelPlayerCustomize : UIPanel {

	public List<Selectable> m_characterSelectButtons;
	public Color m_skinShadeButtonsBaseColor;
	
	[HideInInspector]
	public CanvasGroup m_myCanvasGroup;

	PlayerCharSetup m_playerCharSetup;
	private EventSystem m_eventSystem;

	protected override void Awake ()
	{
		m_playerCharSetup = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCharSetup>();
		base.Awake ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void HandleFinalSelection()
	{
		//get our selection
		int currentSelection = GetSelection();
		
		SetCharacterFromSelection(currentSelection);
	}

	private int GetSelection()
	{
		// Returns the index of the button that has EventSystem focus, or Count if none of them
		// does.
		int currentSelection = 0;
		for (currentSelection = 0; currentSelection < m_characterSelectButtons.Count; currentSelection++) {
			if (m_characterSelectButtons [currentSelection].gameObject == EventSystem.current.currentSelectedGameObject) {
				break;
			}
		}
		return currentSelection;
	}

	private int CharacterTypeToMenuIndex()
	{
		//can count skin shades as shifted gender
		return ((int)m_playerCharSetup.mv_gender)*m_playerCharSetup.GetNumSkinShades() + (int)m_playerCharSetup.mv_skinShade;
	}

	/// <summary>
	/// This reverses CharacterTypeToMenuIndex: dividing gives the gender and the remainder gives
	/// the shade.
	/// </summary>
	private void SetCharacterFromSelection(int theSelection)
	{
		int numSkins = m_playerCharSetup.GetNumSkinShades ();
		m_playerCharSetup.SetGenderSkinShade ((ePlayerGender)(theSelection/numSkins), (ePlayerSkinShade)(theSelection % numSkins));
	}

	public override void PanelInitialize ()
	{
		base.PanelInitialize();

		m_myCanvasGroup = this.gameObject.GetComponentInParent<CanvasGroup>();

		//set our button skin tones here
		//should have as many as skin shades
		Image[] buttonImages;
		for (int i = 0; i < m_characterSelectButtons.Count; i++) {
			//HACK to get shade children!
			buttonImages = m_characterSelectButtons[i].GetComponentsInChildren<Image> ();
			// Buttons repeat the shades once per gender, so the index modulo the shade count gives
			// the shade.
			int skinShade = i % m_playerCharSetup.GetNumSkinShades();
			Color skinColor = m_playerCharSetup.m_skinShades[skinShade];

			Color desiredMultiplier = Color.white;
			desiredMultiplier -= m_skinShadeButtonsBaseColor;

			// This works out to skin colour plus base colour minus white, per channel. For
			// example, skin (0.9,0.7,0.5) with base (0.8,0.8,0.8) gives (0.7,0.5,0.3), and alpha
			// is then set to 1.
			skinColor -= desiredMultiplier;
			skinColor.a = 1;

			// This tints the second Image found in the button's hierarchy.
			buttonImages[1].color = skinColor;
		}

		int menuIndex = CharacterTypeToMenuIndex ();

		//Get current element selected
		SelectElement (m_characterSelectButtons [menuIndex]);
	}

	public override void PanelCleanUp ()
	{
		base.PanelCleanUp ();
	}
}
