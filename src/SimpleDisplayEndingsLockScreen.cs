/*
 * Lists the ending slots. A slot shows its ending's title when that ending is the one just
 * achieved or is saved as achieved; otherwise its text is blanked and a lock icon is shown. Awake
 * finds the morality system and saved settings by tag and caches one Image under each slot text,
 * and PanelInitialize fills the slots. On a valid submit, UI input is disabled. The screen then
 * goes to the post-game replay unlocks when mid-game, or back to the starting screen with input
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SimpleDisplayEndingsLockScreen : UISimpleDisplayScreen
{
    //Catch-all routines
    public List<Text> m_endingSlots;
    List<Image> m_endingSlotImages;
    public Sprite m_lockIcon;
    MoralitySystem m_moralitySystem;

    SavedSettings m_savedSettings;

    EventSystem m_eventSystem;

    //Unity Routines
    protected override void Awake()
    {
        GameObject goCentralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_moralitySystem = goCentralSystems.GetComponent<MoralitySystem>();

        GameObject goGameController = GameObject.FindGameObjectWithTag("GameController");
        m_savedSettings = goGameController.GetComponent<SavedSettings>();

        m_endingSlotImages = new List<Image>();
        // Images are stored in slot order, so PanelInitialize can use the same index for both
        // lists. GetComponentInChildren also searches the slot's own object.
        for (int ix = 0; ix < m_endingSlots.Count; ix++)
        {
            m_endingSlotImages.Add(m_endingSlots[ix].GetComponentInChildren<Image>());
        }
        
        base.Awake();
    }

    void Update()
    {
        if (InputValid())
        {
            if (m_myUIController.GetInput().m_actions.m_cancel.WasPressed)
            {
                return;
            }
            else if (m_myUIController.GetInput().m_actions.m_submit.WasPressed)
            {
                // Input is disabled before the screen changes. On the mid-game path it is not
                // re-enabled here.
                m_myUIController.DisableMyUIInput();
                if (m_centralManager.InMiddleOfGame())
                {
                    m_myUIController.GoToPostGameReplayUnlocks();
                }
                else
                {
                    m_myUIController.SwitchToScreen(m_myUIController.m_startingCanvasGroup);
                    m_myUIController.EnableMyUIInput();
                }
            }
        }
    }

    //Public Methods

    public override void PanelInitialize()
    {
        base.PanelInitialize();

        for (int ix = 0; ix < m_endingSlots.Count; ix++)
        {   
            // Every slot index must also be valid in m_endingChapterTitleAchieved. For example, if
            // the achieved index is 2, slot 2 is revealed even before it has been saved as
            // achieved.
            if (m_moralitySystem.m_achievedEndingStringIndex == ix || m_savedSettings.m_endingChapterTitleAchieved[ix])
            {
                m_endingSlots[ix].text = m_moralitySystem.GetEndingString(ix);
                // A revealed slot hides its lock image, and a locked slot turns it back on below.
                m_endingSlotImages[ix].gameObject.SetActive(false);
            }
            else
            {
                m_endingSlots[ix].text = string.Empty;
                m_endingSlotImages[ix].sprite = m_lockIcon;
                m_endingSlotImages[ix].gameObject.SetActive(true);
            }
        }
    }
}
