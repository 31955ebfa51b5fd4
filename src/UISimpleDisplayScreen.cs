/*
 * Display-only screen with the same background and cancel handling as UIPanel but no selection.
 * Instead it blocks input for a delay after opening: PanelInitialize records when input becomes
 * valid, and callers poll InputValid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UISimpleDisplayScreen : MonoBehaviour
{
    public UnityEvent m_cancelAction;
    public UnityEvent m_cancelActionInGame;

    public CanvasGroup m_backgroundToThisMenu;
    public CanvasGroup m_backgroundToThisMenuInGame;

    public float m_timeUntilInputAllowed = 3.0f;

    protected CentralManager m_centralManager;
    protected PPClock m_clock;
    protected UIController m_myUIController;
    protected float m_inputValidTime;

    protected virtual void Awake()
    {
        // Cache some components
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_centralManager = centralSystems.GetComponent<CentralManager>();
        m_clock = centralSystems.GetComponent<PPClock>();
        m_myUIController = GameObject.FindGameObjectWithTag("UISystem").GetComponentInChildren<UIController>();
    }

    public virtual void PanelInitialize()
    {
        if (m_backgroundToThisMenu != null && !m_centralManager.InMiddleOfGame())
        {
            m_backgroundToThisMenu.gameObject.SetActive(true);
        }
        else if (m_backgroundToThisMenuInGame != null && m_centralManager.InMiddleOfGame())
        {
            m_backgroundToThisMenuInGame.gameObject.SetActive(true);
        }

        // A delay of exactly -1 keeps input invalid for as long as the screen stays open. Any
        // other value sets a deadline in unscaled time: opened at 10 seconds with the default 3,
        // input becomes valid once the clock passes 13.
        if (m_timeUntilInputAllowed == -1f)
        {
            m_inputValidTime = -1f;
        }
        else
        {
            m_inputValidTime = m_clock.unscaledTime + m_timeUntilInputAllowed;
        }
    }

    public bool InputValid()
    {
        // The comparison is strict, so input is still invalid at the exact deadline.
        return (m_inputValidTime != -1) && (m_inputValidTime < m_clock.unscaledTime);
    }

    public virtual void PanelCleanUp()
    {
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
        // As in UIPanel, the default cancel event is used unless a game is in progress and an
        // in-game event is assigned.
        UnityEvent cancelAction = m_cancelAction;
        if (m_centralManager.InMiddleOfGame() && m_cancelActionInGame != null)
        {
            cancelAction = m_cancelActionInGame;
        }

        cancelAction.Invoke();
    }
}
