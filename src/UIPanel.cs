/*
 * Base behaviour for a navigable menu panel. Awake caches shared systems from tagged objects.
 * WN_UIInputAdapter.SetCurrentCanvas calls PanelCleanUp on the outgoing panel and PanelInitialize
 * on the incoming one. Initialization shows a background and selects a starting element. In-game
 * variants are used whenever CentralManager reports a game in progress, and HandleCancel runs the
 * matching cancel event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIPanel : MonoBehaviour
{
    public Selectable m_initialElement;
    public Selectable m_initialElementInGame;
    public Selectable[] m_hideOnConsoleElement;

    public UnityEvent m_cancelAction;
    public UnityEvent m_cancelActionInGame;

    public bool m_backgroundDoControlsScreen = false;
    public CanvasGroup m_backgroundToThisMenu;
    public CanvasGroup m_backgroundToThisMenuInGame;

    EventSystem m_myEventSystem;
    protected CentralManager m_centralManager;
    protected UIController m_myUIController;
    protected DebugCheats m_debugCheats;
    protected SavedSettings m_savedSettings;
    protected PPStrings m_strings;

    protected virtual void Awake()
    {
        // Cache some components
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_centralManager = centralSystems.GetComponent<CentralManager>();
        m_myEventSystem = centralSystems.GetComponent<EventSystem>();
        m_strings = centralSystems.GetComponent<PPStrings>();
        m_myUIController = GameObject.FindGameObjectWithTag("UISystem").GetComponentInChildren<UIController>();

        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = gameController.GetComponent<DebugCheats>();
        m_savedSettings = gameController.GetComponent<SavedSettings>();
    }

    public virtual void PanelInitialize()
    {
        // The controls-screen flag takes priority; otherwise at most one of the two background
        // groups is activated, chosen by whether a game is in progress.
        if (m_backgroundDoControlsScreen)
        {
            if (m_centralManager.InMiddleOfGame())
            {
                m_myUIController.ShowInGameMenuBackground();
            }
            else
            {
                m_myUIController.ShowMainMenuControlsScreen();
            }
        }
        else if (m_backgroundToThisMenu != null && !m_centralManager.InMiddleOfGame())
        {
            m_backgroundToThisMenu.gameObject.SetActive(true);
        }
        else if (m_backgroundToThisMenuInGame != null && m_centralManager.InMiddleOfGame())
        {
            m_backgroundToThisMenuInGame.gameObject.SetActive(true);
        }

        // Set the initial selection on the event system
        Selectable selected = m_initialElement;
        // The in-game element replaces the default only when it is assigned; if the chosen element
        // is null, nothing is selected.
        if (m_centralManager.InMiddleOfGame() && m_initialElementInGame != null)
        {
            selected = m_initialElementInGame;
        }

        if (selected != null)
        {
            SelectElement(selected);
        }
    } // PanelInitialize

    /// <summary>
    /// Sets your item as "selected" and allows input.
    /// If you are mixing mouse and keyboard, you may have to visibly select
    /// </summary>
    public virtual void SelectElement(Selectable theElement)
    {
        // Clearing the selection first makes the following Select a real change even when
        // theElement is already selected, so select handlers such as WN_Button.OnSelect run again.
        m_myEventSystem.SetSelectedGameObject(null);
        theElement.Select();
    }

    public virtual void PanelCleanUp()
    {
        // Turn off the control screen if there is one
        if (m_backgroundDoControlsScreen)
        {
            // The background to hide is chosen by the game state at cleanup time, not by the state
            // when the panel was initialized.
            if (m_centralManager.InMiddleOfGame())
            {
                m_myUIController.HideInGameMenuBackground();
            }
            else
            {
                m_myUIController.HideMainMenuBackgrounds();
            }
        }

        // Both background groups are hidden whichever one was shown.
        if (m_backgroundToThisMenu != null)
        {
            m_backgroundToThisMenu.gameObject.SetActive(false);
        }

        if (m_backgroundToThisMenuInGame != null)
        {
            m_backgroundToThisMenuInGame.gameObject.SetActive(false);
        }
    }

    public void HandleCancel()
    {
        UnityEvent cancelAction = m_cancelAction;
        // The default event is used unless a game is in progress and an in-game event is assigned.
        if (m_centralManager.InMiddleOfGame() && m_cancelActionInGame != null)
        {
            cancelAction = m_cancelActionInGame;
        }

        cancelAction.Invoke();
    }
}
