using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Endings jukebox. Button i stands for ending i (eEndingChapterTitleEnum order) and needs a child
/// Text; only reached endings show their name and play their song.
/// </summary>
public class MenuPanelEndings : UIPanel {

	public List<Selectable> m_endingButtons;

	MoralitySystem m_moralitySystem;
	MusicManager m_musicManager;

	protected override void Awake ()
	{
		m_moralitySystem = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<MoralitySystem>();
		m_musicManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<MusicManager>();
		base.Awake ();
	}

	public override void PanelInitialize ()
	{
		for (int i = 0; i < m_endingButtons.Count; i++) {
			bool achieved = EndingAchieved(i);
			m_endingButtons[i].GetComponentInChildren<Text>().text = achieved ? m_moralitySystem.GetEndingString(i) : string.Empty;
			m_endingButtons[i].interactable = achieved;
		}

		//call this at the end :)
		base.PanelInitialize ();
	}

	public void PlayCurrentSelectionSong()
	{
		int currentSelection = GetSelection();
		if (currentSelection < m_endingButtons.Count && EndingAchieved(currentSelection)) {
			m_musicManager.PlayEndingSong(m_moralitySystem.GetEndingSongEnum((eEndingChapterTitleEnum)currentSelection));
		}
	}

	/// <summary>
	/// As on the endings lock screen, the ending just reached counts even before the saved settings
	/// record it.
	/// </summary>
	private bool EndingAchieved(int endingIndex)
	{
		return m_moralitySystem.m_achievedEndingStringIndex == endingIndex || m_savedSettings.m_endingChapterTitleAchieved[endingIndex];
	}

	/// <summary>
	/// Returns m_endingButtons.Count when none of the buttons is selected.
	/// </summary>
	private int GetSelection()
	{
		int currentSelection = 0;
		for (currentSelection = 0; currentSelection < m_endingButtons.Count; currentSelection++) {
			if (m_endingButtons [currentSelection].gameObject == EventSystem.current.currentSelectedGameObject) {
				break;
			}
		}
		return currentSelection;
	}
}
