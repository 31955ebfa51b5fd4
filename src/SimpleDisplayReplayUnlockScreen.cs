/*
 * Shows what the replay manager reports as the next unlocks. Names, sprites and colours fill the
 * fixed text and image slots in order. Slots beyond the reported count are blanked and their
 * images hidden. Submit reloads the main scene through the central manager, and cancel does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SimpleDisplayReplayUnlockScreen : UISimpleDisplayScreen
{

    public Text m_unlockString;
    public Text[] m_unlockTexts;
    public Image[] m_unlockImages;

    ReplayManager m_replayManager;
    EventSystem m_eventSystem;
    //Unity Routines
    protected override void Awake()
    {
        GameObject goLevelManager = GameObject.FindGameObjectWithTag("LevelSpawnController");        
        m_replayManager = goLevelManager.GetComponent<ReplayManager>();
        base.Awake();
    }

    void Update()
    {        
        if (m_myUIController.GetInput().m_actions.m_cancel.WasPressed)
        {
            return;
        }
        else if (m_myUIController.GetInput().m_actions.m_submit.WasPressed)
        {
            m_centralManager.ReloadMainScene(true, false);
        }
    }
    
    //Public Methods
    public override void PanelInitialize()
    {
    	base.PanelInitialize();

        List<string> nextNameStrings;
        List<Sprite> nextSprites;
        List<Color> nextActorColors;

        nextNameStrings = new List<string>();
        nextSprites = new List<Sprite>();
        nextActorColors = new List<Color>();

        // The three lists are read in parallel by index, so nextSprites and nextActorColors need
        // at least as many entries as nextNameStrings.
        m_replayManager.GetNextReplayInfo(ref nextNameStrings, ref nextSprites, ref nextActorColors);

        // m_unlockImages must be at least as long as m_unlockTexts. For example, with 4 slots and
        // 2 names, slots 0 and 1 are filled and slots 2 and 3 are blanked.
        for (int ix = 0; ix < m_unlockTexts.Length; ix++)
        {
            if(ix < nextNameStrings.Count)
            {
                m_unlockTexts[ix].text = nextNameStrings[ix];
                m_unlockImages[ix].sprite = nextSprites[ix];
                m_unlockImages[ix].color = nextActorColors[ix];
            }
            else
            {
                m_unlockTexts[ix].text = string.Empty;
                m_unlockImages[ix].gameObject.SetActive(false);
            }

        }



    }
}
