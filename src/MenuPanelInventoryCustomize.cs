using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Pre-game loadout picker. Button i stands for PlayerInventory.m_playerChosenInventorySets[i] and
/// needs a child Text; only unlocked sets are shown. Choosing a set picks it or puts it back, and
/// the picks go to PlayerCharSetup on confirm.
/// </summary>
public class MenuPanelInventoryCustomize : UIPanel {

	public List<Selectable> m_itemSelectButtons;

	PlayerCharSetup m_playerCharSetup;
	PlayerInventory m_playerInventory;
	// set indices in the order they were picked
	List<int> mv_selection = new List<int>();

	protected override void Awake ()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		m_playerCharSetup = player.GetComponent<PlayerCharSetup>();
		m_playerInventory = player.GetComponent<PlayerInventory>();
		base.Awake ();
	}

	public override void PanelInitialize ()
	{
		// Every visit starts with nothing picked.
		mv_selection.Clear ();
		for (int i = 0; i < m_itemSelectButtons.Count; i++) {
			bool unlocked = SetUnlocked(i);
			m_itemSelectButtons[i].gameObject.SetActive(unlocked);
			// A hidden button's label is not found, so only shown ones are named.
			if (unlocked) {
				UpdateButtonText(i);
			}
		}

		//call this at the end :)
		base.PanelInitialize ();
	}

	public void HandleItemSelection()
	{
		int currentSelection = GetSelection();
		if (currentSelection < m_itemSelectButtons.Count) {
			if (mv_selection.Contains(currentSelection)) {
				mv_selection.Remove(currentSelection);
			} else {
				mv_selection.Add(currentSelection);
			}
			UpdateButtonText(currentSelection);
		}
	}

	/// <summary>
	/// Hands over a copy, so the next visit's fresh start does not change the loadout.
	/// </summary>
	public void HandleFinalThango()
	{
		m_playerCharSetup.SetPreGameInventory(new List<int>(mv_selection));
	}

	/// <summary>
	/// Back first puts the last pick back and stays; with nothing picked it returns true to leave
	/// the screen.
	/// </summary>
	public bool HandleGoBack()
	{
		if (mv_selection.Count > 0) {
			int lastPick = mv_selection[mv_selection.Count - 1];
			mv_selection.RemoveAt(mv_selection.Count - 1);
			UpdateButtonText(lastPick);
			return false;
		}
		return true;
	}

	/// <summary>
	/// A set is unlocked once its object was picked up in a game (PlayerInventory.PickupObject), or
	/// when it is always shown.
	/// </summary>
	private bool SetUnlocked(int setIndex)
	{
		bool[] unlocked = m_savedSettings.mv_inventoryPlayerSelectablesUnlocked;
		return m_playerInventory.m_playerChosenInventorySets[setIndex].m_alwaysShow || (setIndex < unlocked.Length && unlocked[setIndex]);
	}

	/// <summary>
	/// Picked sets are marked with "* " in front of their name.
	/// </summary>
	private void UpdateButtonText(int setIndex)
	{
		string name = string.Empty;
		string description = string.Empty;
		m_playerInventory.m_playerChosenInventorySets[setIndex].GetNameAndDescription(ref name, ref description, m_strings);
		if (mv_selection.Contains(setIndex)) {
			name = "* " + name;
		}
		m_itemSelectButtons[setIndex].GetComponentInChildren<Text>().text = name;
	}

	/// <summary>
	/// Returns m_itemSelectButtons.Count when none of the buttons is selected.
	/// </summary>
	private int GetSelection()
	{
		int currentSelection = 0;
		for (currentSelection = 0; currentSelection < m_itemSelectButtons.Count; currentSelection++) {
			if (m_itemSelectButtons [currentSelection].gameObject == EventSystem.current.currentSelectedGameObject) {
				break;
			}
		}
		return currentSelection;
	}
}
