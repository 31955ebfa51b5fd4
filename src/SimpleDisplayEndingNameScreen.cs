/*
 * Shows the title of the achieved ending, first as GetEndingStringLong returns it with true. After
 * m_timeUntilFullChapterList seconds of unscaled time, it shows the form returned with false.
 * PanelInitialize stops ambient audio and arms the timer. Update swaps the text once the timer
 * passes and passes submit presses to the morality system.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SimpleDisplayEndingNameScreen : UISimpleDisplayScreen
{

    public float	m_timeUntilFullChapterList = 5.0f;


    //Catch-all routines
    public Text m_endingTitle;

    //Private member variables
    [HideInInspector]
    public CanvasGroup m_myCanvasGroup;

    MoralitySystem m_moralitySystem;
    EventSystem m_eventSystem;

    float		m_fullChapterListTimer;


    //Unity Routines
    protected override void Awake()
    {
        GameObject goCentralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_moralitySystem = goCentralSystems.GetComponent<MoralitySystem>();
        base.Awake();
    }

    void Update()
	{

		if (m_myUIController.GetInput().m_actions.m_cancel.WasPressed)
		{
			
		}
		else if (m_myUIController.GetInput().m_actions.m_submit.WasPressed)
		{
			m_moralitySystem.DoEndingTextTitlesPart1();
			
		}

		// A timer of zero means disarmed. It is cleared after the swap, so the text changes only
		// once. For example, if the panel is initialized at time 10 with the default of 5, the
		// swap happens on the first frame after 15.
		if( m_fullChapterListTimer != 0.0f && m_clock.unscaledTime > m_fullChapterListTimer )
		{
			m_endingTitle.text = m_moralitySystem.GetEndingStringLong( m_moralitySystem.m_achievedEndingStringIndex, false );
			m_fullChapterListTimer = 0.0f;
		}
	}
    
    //Public Methods
    public override void PanelInitialize()
    {
    	base.PanelInitialize();

		m_myCanvasGroup = transform.GetComponentInParent<CanvasGroup>();
		m_endingTitle.text = m_moralitySystem.GetEndingStringLong(m_moralitySystem.m_achievedEndingStringIndex, true);
		
		m_centralManager.StopAmbientAudio();

		m_fullChapterListTimer = m_clock.unscaledTime + m_timeUntilFullChapterList;
    }

    public override void PanelCleanUp()
    {
        base.PanelCleanUp();
	}
}
