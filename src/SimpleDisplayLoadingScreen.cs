/*
 * Spins the loader graphic about its z axis every frame by m_spinnyLoaderRotateTime degrees per
 * second of unscaled time, so it keeps turning even when the time scale is zero. The panel hooks
 * only defer to the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SimpleDisplayLoadingScreen : UISimpleDisplayScreen
{
    //Catch-all routines
    public RectTransform m_spinnyLoader;
    /// <summary>
    /// This is a rate in degrees per second, so at 50 one full turn takes 7.2 seconds.
    /// </summary>
    public float m_spinnyLoaderRotateTime = 50.0f;

    //Private member variables

    [HideInInspector]
    public CanvasGroup m_myCanvasGroup;


    //Unity Routines
    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {   
        if(m_spinnyLoader != null)
        { 
            m_spinnyLoader.Rotate(new Vector3(0.0f, 0.0f, m_spinnyLoaderRotateTime * m_clock.unscaledDeltaTime));
        }
    }


    //Public Methods

    public override void PanelInitialize()
    {
    	base.PanelInitialize();
    }

    public override void PanelCleanUp()
    {
        base.PanelCleanUp();
	}
}
