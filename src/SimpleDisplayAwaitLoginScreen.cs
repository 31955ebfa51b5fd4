/*
 * Waits on this screen until submit is pressed while the UI controller reports a logged-in player,
 * then returns to the controller's starting canvas group. Awake caches the controller's input
 * adapter, and Update polls it every frame. Cancel, and submit without a login, do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleDisplayAwaitLoginScreen : UISimpleDisplayScreen
{
    //  Unity Routines
    //
    protected override void Awake()
    {
        base.Awake();
        // Fetched after base.Awake so the inherited controller setup runs first. Update reads
        // m_input every frame without a null check.
        m_input = m_myUIController.GetInput();
        Debug.Log( "SimpleDisplayAwaitLoginScreen.Awake(): m_input=" + m_input );
    }


    void Update()
    {
        if (m_input.m_actions.m_cancel.WasPressed)
        {
        }
        else if (m_input.m_actions.m_submit.WasPressed)
        { 
            Debug.Log( "SimpleDisplayAwaitLoginScreen: submit was pressed" );                                    
            
            // A submit before login is simply ignored, so the player can press again once logged
            // in.
            if( m_myUIController.IsPlayerLoggedIn() )
            {
                GoToMainMenu();
            }
            else
            {
            }
        }
    }


    //  Public Methods
    //
    public override void PanelInitialize()
    {
        base.PanelInitialize();
    }


    // Routines


    private void GoToMainMenu()
    {        
        m_myUIController.SwitchToScreen( m_myUIController.m_startingCanvasGroup );        
    }


    //  Private Member Vars
    //
    private WN_UIInputAdapter  m_input;

}
