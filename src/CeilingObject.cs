/*
 * Hides a ceiling while the camera has hit it recently and shows it again once the hits stop.
 * SetCameraHit, or a gaze check in Update, stamps the hit time. Update then compares it with
 * m_renderDelay, but only after any running fade has ended. With a fader prefab, a faded clone is
 * animated by lerping material alpha while the base renderer only casts shadows. Without one, only
 * the shadow casting mode switches.
 */
using UnityEngine;
using System.Collections.Generic;

public class CeilingObject : MonoBehaviour
{
	private DebugCheats			m_debugCheats;
	private bool 				mv_isCeilingVisible;	
	/// <summary>
	/// Seconds a camera hit counts as recent; with 2.0, a hit at time 10 keeps the ceiling hidden
	/// until time 12.
	/// </summary>
	public float 				m_renderDelay = 2.0f;
	public float				m_fadePeriod = 0.5f;
	[HideInInspector] public float mv_lastTimeCameraHit;
	protected MeshRenderer 		m_itemMeshRenderer;
	private MeshRenderer 		m_baseCeilingMeshRenderer;
	protected List<Material> 	m_itemMaterials;
	protected float				m_animStartTime;
	protected float				m_animEndTime;
	protected float				m_currentTime;
	protected float				m_animStartValue;
	protected float				m_animEndValue;
	private bool				m_fadeComplete = true;
	/// <summary>
	/// Static, so the choice of fade method applies to every ceiling instance.
	/// </summary>
	private static 	bool		m_useFadeMethod = true;
	public GameObject			m_faderCeiling;
	
	private GameObject			m_myCeilingObject;
	
	private PPClock				m_clock;
	private TobiiManager		m_tobiiManager;
	
	//	Assumes that there exists at least one material that is a child of the parentGO and it won't mind transparency.
	void Awake()
	{
		GameObject ppStuffGO = GameObject.FindGameObjectWithTag( "CentralSystems" );
		m_clock = ppStuffGO.GetComponent<PPClock>();
		m_tobiiManager = ppStuffGO.GetComponent<TobiiManager>();
		
		mv_lastTimeCameraHit = m_clock.time - (m_renderDelay*2);			//	Initial value should be such that its not "recent" to ensure player doesn't see it flicker visible for a blink.
		
		GameObject gameControlGO = GameObject.FindGameObjectWithTag( "GameController" );
		m_debugCheats = gameControlGO.GetComponent<DebugCheats>();

		if( m_useFadeMethod && m_faderCeiling != null )
		{
			// The clone is parented to this ceiling and starts inactive. It only becomes active
			// while a fade-out is running or the ceiling is hidden.
			m_myCeilingObject = GameObject.Instantiate( m_faderCeiling, transform.position, transform.rotation ) as GameObject;
			m_myCeilingObject.transform.parent = this.transform;
			m_myCeilingObject.SetActive( false );
		}

		m_baseCeilingMeshRenderer = this.GetComponent<MeshRenderer>();
		
		if( m_useFadeMethod && m_myCeilingObject != null )
		{
			m_itemMeshRenderer = m_myCeilingObject.GetComponent<MeshRenderer>();
		}
		else
		{
			m_itemMeshRenderer = m_baseCeilingMeshRenderer;
		}
		
		BuildMaterialsList();
		
		SetFadedIn();
	}

	private void BuildMaterialsList()
	{
		m_itemMaterials = new List<Material> ();
		foreach( Material myMaterial in m_itemMeshRenderer.materials )
		{
			m_itemMaterials.Add( myMaterial );
		}
		
		// Materials of nested renderers are collected too, so alpha changes apply to the whole
		// faded object.
		var subObjects = m_itemMeshRenderer.GetComponentsInChildren<MeshRenderer> ();
		foreach( MeshRenderer mesh in subObjects )
		{
			foreach( Material myMaterial in mesh.materials )
			{
				m_itemMaterials.Add( myMaterial );
			}
		}
	}

	private void SetCeilingInvisible()
	{
		// With the debug cheat set, no fade or shadow change happens, but the state is still
		// marked invisible so Update does not retry every frame.
		if( !m_debugCheats.m_debugDisableCeilings )
		{			
			if( m_useFadeMethod && m_myCeilingObject != null )
			{
				m_currentTime = m_clock.time;
				m_animStartTime = m_clock.time;
				m_animEndTime = m_animStartTime + m_fadePeriod;
				m_animStartValue = 1f;
				m_animEndValue = 0;
				m_fadeComplete = false;
				
				if( m_myCeilingObject != null )
				{		
					m_myCeilingObject.SetActive( true );
					// ShadowsOnly stops the base ceiling from drawing while its shadows remain;
					// the clone does the visible fading.
					m_baseCeilingMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
				}
			}
			else
			{
				m_itemMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
			}
		}
		mv_isCeilingVisible = false;
	}
	
	private void SetCeilingVisible()
	{
		if( m_useFadeMethod && m_myCeilingObject != null )
		{
			m_currentTime = m_clock.time;
			m_animStartTime = m_clock.time;
			m_animEndTime = m_animStartTime + m_fadePeriod;
			m_animStartValue = 0f;
			m_animEndValue = 1f;
			m_fadeComplete = false;
		}
		else
		{
			// In this path m_animEndTime is never advanced, so Update never interpolates and only
			// the shadow mode toggles.
			m_itemMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		}

		mv_isCeilingVisible = true;
	}
	
	private void SetFadedIn()
	{
		m_animStartValue = 0f;
		m_animEndValue = 1f;
		mv_isCeilingVisible = true;
		CompleteFadeIn();
	}
	
	private void CompleteFadeIn()
	{
		if( m_myCeilingObject != null )
		{		
			m_myCeilingObject.SetActive( false );
			m_baseCeilingMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;	
		}

		SetCurrentFade( 1f );
		m_fadeComplete = true;
	}
	
	private void CompleteFadeOut()
	{
		// With the fade-out values 1 to 0, a percent of 1 leaves alpha at 0, and the clone stays
		// active and transparent.
		SetCurrentFade( 1f );
		m_fadeComplete = true;
	}

	void Update()
	{	
		if( m_tobiiManager.DoTobiiCeilings() )
		{
			if( m_tobiiManager.GazePointClose( m_baseCeilingMeshRenderer.bounds.center, m_baseCeilingMeshRenderer ) )
			{
				SetCameraHit( true );
			}
		}
		
		// m_currentTime is reset to clock time when a transition starts and is then advanced by
		// deltaTime. A new hide or show decision is only made once it passes m_animEndTime, so a
		// running fade is never interrupted.
		m_currentTime += m_clock.deltaTime;
		
		if( m_currentTime > m_animEndTime )
		{
			if( m_fadeComplete == false )
			{
				if( mv_isCeilingVisible == true )
				{
					CompleteFadeIn();
				}
				else
				{
					CompleteFadeOut();
				}
			}
			
			if( IsCameraHitRecent() == true )
			{
				if( mv_isCeilingVisible == true )
				{
					SetCeilingInvisible();
				}
			}
			else
			{
				if( mv_isCeilingVisible == false )
				{
					SetCeilingVisible();
				}
			}
		}
		else
		{
			UpdateFade();
		}
	}
	
	private void UpdateFade()
	{
		// Example: fadePeriod 0.5 with a fade-out started at time 10; at 10.25 the percent is 0.5
		// and alpha lerps from 1 to 0 to give 0.5.
		float percent = Mathf.Clamp01( ( m_currentTime - m_animStartTime )/m_fadePeriod );
		
		SetCurrentFade( percent );
	}
	
	private void SetCurrentFade( float percent )
	{
		float curFade = Mathf.Lerp( m_animStartValue, m_animEndValue, percent );
		
		foreach( Material myMaterial in m_itemMaterials )
		{
			Color colorCopy = myMaterial.color;
			colorCopy.a = curFade;
			myMaterial.SetColor( "_Color", colorCopy );
		}
	}
	
	private bool IsCameraHitRecent()
	{	
		return (mv_lastTimeCameraHit + m_renderDelay) > m_clock.time;
	}
	
	public void SetCameraHit( bool hit )
	{	
		if( hit )
		{
			mv_lastTimeCameraHit = m_clock.time;
		}
		else
		{
			// A zero stamp stops the hit counting as recent once clock time passes m_renderDelay.
			mv_lastTimeCameraHit = 0.0f;
		}
	}
}
