using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Scenario picker. The question and the random-play button appear only when at least one other
/// choice is shown.
/// </summary>
public class MenuPanelScenario : UIPanel {

	public Text m_menuQuestionElement;
	public Selectable m_playRandomButton;
	public Selectable m_sameStoryButton;
	public Selectable m_storyUnfinishedButton;

	public List<Selectable> m_scenarioDebugButtons;
	
	[HideInInspector]
	public CanvasGroup m_myCanvasGroup;
	
	MoralitySystem m_moralitySystem;
	private EventSystem m_eventSystem;
	
	protected override void Awake ()
	{
		m_moralitySystem = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<MoralitySystem>();
		base.Awake ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void PanelInitialize ()
	{
		base.PanelInitialize();
		
		m_myCanvasGroup = this.gameObject.GetComponentInParent<CanvasGroup>();

		bool isVisible = false;

		// if there is no last played scenario,
		// don't offer to replay same scenario
		if (m_savedSettings.m_lastPlayedScenario != eNarrativeScenario.Count) {
			m_sameStoryButton.gameObject.SetActive (true);
			isVisible = true;
		} else {
			m_sameStoryButton.gameObject.SetActive (false);
		}

		//Set up visibility of story that is unfinished (if you've eiher finished or have higher unfinished scenario #
		if (m_moralitySystem.HasFinishedAndUnfinishedScenarios ()) {
			m_storyUnfinishedButton.gameObject.SetActive (true);
			isVisible = true;
		} else {
			m_storyUnfinishedButton.gameObject.SetActive (false);
		}

		//Choose debug buttons to show
		if (m_debugCheats.m_enableStartScenarioMenus == true) {
			isVisible = true;

			//set all options showing
			for (int i = 0; i < m_scenarioDebugButtons.Count; i++)
			{
				m_scenarioDebugButtons[i].gameObject.SetActive(true);
			}
		} else {
			//set them all off
			for (int i = 0; i < m_scenarioDebugButtons.Count; i++)
			{
				m_scenarioDebugButtons[i].gameObject.SetActive(false);
			}
		}

		//show question & buttons if we have any button showing...make them invisible otherwise.
		if (isVisible) {
			m_menuQuestionElement.gameObject.SetActive (true);
			m_playRandomButton.gameObject.SetActive (true);
		} else {
			m_menuQuestionElement.gameObject.SetActive (false);
			m_playRandomButton.gameObject.SetActive (false);
		}
	}
}
