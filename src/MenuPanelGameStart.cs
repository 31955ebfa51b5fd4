using UnityEngine;

/// <summary>
/// Difficulty picker shown before the pre-game inventory.
/// </summary>
public class MenuPanelGameStart : UIPanel {

	DifficultyLevelManager m_difficultyManager;

	protected override void Awake ()
	{
		m_difficultyManager = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<DifficultyLevelManager>();
		base.Awake ();
	}

	public void SetDifficultyLevel(eDifficultyLevels newLevel)
	{
		m_difficultyManager.SetCurrentDifficulty(newLevel);
	}
}
