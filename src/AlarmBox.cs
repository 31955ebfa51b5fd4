/*
 * Runs a usable alarm box that the player can destroy or use to reset the alarm, and that AI can
 * use to set the alarm off. Awake caches the shared systems and sets the light to its working
 * colour. GetUseType decides which interactions are offered. UseObject, UseObjectSecondary and
 * BTAIUseObject act on them through AlarmSystem. Every path is gated by mv_active, which goes
 * false once the box is destroyed and stays false. That flag is the only state written to and
 * restored from save data, and the light colours are rebuilt from it on restore.
 */
using UnityEngine;

public class AlarmBox : UsableObject, ISaveDataContainer
{
	private AlarmSystem 		m_alarmSystem;
	private PPAchievementsManager	m_achievementsManager;
	private HUDManager			m_hudManager;
	private ItemGlow			m_lightGlow;
	private AudioSource			m_audioSource;
	/// <summary>
	/// Captured from the AudioSource's inspector volume in Awake so that every later playback
	/// through CentralManager uses that level.
	/// </summary>
	private float				m_audioVolume;
	private PPStrings			m_strings;
	private CentralManager		m_centralManager;
	/// <summary>
	/// True until AlarmBoxDestruction runs or a save restores it as false. While false, no
	/// interactions are offered, AI use does nothing and the light keeps its destroyed colour.
	/// </summary>
	private bool				mv_active;
	
	public Material unlockedMat;
	public InventoryObject 	m_alarmOffObject;
	public InventoryObject 	m_alarmDisableObject;
	public MeshRenderer		m_lightMesh;
	public Color			m_lightFunctionalColor;
	public Color			m_lightAlarmSetOffColor;
	public Color			m_lightDestroyedColor;
	public Color			m_lightAlarmSuspendedColor;

	protected override void Awake()
	{
		mv_active = true;
	
		GameObject globalSystems = GameObject.FindGameObjectWithTag( "CentralSystems" );
        m_alarmSystem = globalSystems.GetComponent<AlarmSystem>();
        m_achievementsManager = globalSystems.GetComponent<PPAchievementsManager>();
		m_strings = globalSystems.GetComponent<PPStrings>();
		m_centralManager = globalSystems.GetComponent<CentralManager>();
		
		m_hudManager = HUDManager.GetHudManager();
		
		SetNotDestroyedAlarmBoxColors();
		
		m_audioSource = GetComponent<AudioSource>();
		m_audioVolume = m_audioSource.volume;
		
		//need to put this here because amigo lab case sets off alarm box in pp canyon
		base.Awake();
	}

	/// <summary>
	/// Every output starts at none, so a destroyed box offers nothing. Disable is offered freely
	/// when no disable object is configured, and otherwise only if the player holds it somewhere in
	/// the inventory; if not, the NeedObj variant is shown. Reset is offered only while the alarm
	/// is on. For example, with the alarm on and m_alarmOffObject set but not held, the result is
	/// Disable plus ResetAlarmNeedObj.
	/// </summary>
	public override void GetUseType( out ePlayerInteractTypeUse curPlayerInteractUse, out ePlayerInteractTypeNonLethal curPlayerInteractNonLethal, 
									out ePlayerInteractTypeThird curPlayerInteractThird, out ePlayerInteractTypeLethal curPlayerInteractLethal )
    {
        curPlayerInteractUse = ePlayerInteractTypeUse.none;
        curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
        curPlayerInteractThird = ePlayerInteractTypeThird.none;
		curPlayerInteractLethal = ePlayerInteractTypeLethal.none;

		if( mv_active )
		{
			if( m_alarmDisableObject == null || m_playerInventory.HasObjectAnywhere( m_alarmDisableObject ) )
			{
				curPlayerInteractUse = ePlayerInteractTypeUse.Disable;
			}
			else
			{
				curPlayerInteractUse = ePlayerInteractTypeUse.DisableNeedObj;
			}
			
			if( m_alarmSystem.AlarmOn() )
			{
				if( m_alarmOffObject == null || m_playerInventory.HasObjectAnywhere( m_alarmOffObject ) )
				{
					curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.ResetAlarm;
				}
				else
				{
					curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.ResetAlarmNeedObj;
				}
			}
		}
	}
	
	/// <summary>
	/// Consumes the configured disable object, resets the alarm and then destroys the box. It does
	/// not check mv_active itself; on an already destroyed box, AlarmBoxDestruction shows the
	/// already-destroyed text instead.
	/// </summary>
	public override bool UseObject()
	{
		if( m_alarmDisableObject != null )
		{
			m_playerInventory.RemoveInventoryObject( m_alarmDisableObject );
		}
		
		m_alarmSystem.ResetAlarmNow();
		AlarmBoxDestruction();
		
		base.UseObject();
		
		return true;
	}
	
	/// <summary>
	/// On a working box, consumes the configured off object, resets the alarm, shows the reset text
	/// and plays the box's sound. The box stays active.
	/// </summary>
	public override bool UseObjectSecondary()
	{
		if( mv_active )
		{
			if( m_alarmOffObject != null )
			{
				m_playerInventory.RemoveInventoryObject( m_alarmOffObject );
			}
			
			m_alarmSystem.ResetAlarmNow();
			
			m_hudManager.DisplayInformationalText( m_strings.GetString( "alarm_Reset" ), 0.0f );
			
			m_centralManager.PlayAudioOnSource( m_audioSource, m_audioVolume, eAudioType.SFX );
		}
		else
		{
			m_hudManager.DisplayInformationalText( m_strings.GetString( "alarm_AlreadyDestroyed" ), 0.0f );
		}
		
		return true;
	}
	
	/// <summary>
	/// Recolours the light and glow only on a working box that has a light mesh, so a destroyed box
	/// keeps its destroyed colour.
	/// </summary>
	public void SetAlarmState( bool alarmOn )
	{
		if( mv_active && m_lightMesh != null )
		{	
			if( alarmOn )
			{
				m_lightMesh.material.color = m_lightAlarmSetOffColor;
				m_lightGlow.m_glowColor = m_lightAlarmSetOffColor;
			}
			else
			{
				m_lightMesh.material.color = m_lightFunctionalColor;
				m_lightGlow.m_glowColor = m_lightFunctionalColor;
			}
		}
	}
	
	public void SetAlarmSuspended()
	{
		if( mv_active && m_lightMesh != null )
		{	
			m_lightMesh.material.color = m_lightAlarmSuspendedColor;
			m_lightGlow.m_glowColor = m_lightAlarmSuspendedColor;
		}
	}
	
	/// <summary>
	/// Runs only once in effect: the first call clears mv_active and plays sound, text, recolour
	/// and achievement, and later calls only show the already-destroyed message.
	/// </summary>
	private void AlarmBoxDestruction()
	{
		if( mv_active )
		{
			mv_active = false;
			m_centralManager.PlayAudioOnSource( m_audioSource, m_audioVolume, eAudioType.SFX );
			m_hudManager.DisplayInformationalText( m_strings.GetString( "alarm_Destroyed" ), 0.0f );
			
			SetDestroyedAlarmBoxColors();
			
			m_achievementsManager.RecordAlarmBoxDestroyed();
		}
		else
		{
			m_hudManager.DisplayInformationalText( m_strings.GetString( "alarm_AlreadyDestroyed" ), 0.0f );
		}
	}
	
	/// <summary>
	/// Has no null guard, so it needs m_lightMesh assigned and m_lightGlow already fetched by
	/// SetNotDestroyedAlarmBoxColors.
	/// </summary>
	private void SetDestroyedAlarmBoxColors()
	{
		m_lightMesh.material.color = m_lightDestroyedColor;
		m_lightGlow.m_glowColor = m_lightDestroyedColor;
	}

	private void SetNotDestroyedAlarmBoxColors()
	{
		if( m_lightMesh != null )
		{
			m_lightMesh.material.color = m_lightFunctionalColor;
			// m_lightGlow is only assigned here, so it stays null when no light mesh is set. The
			// other colour setters therefore guard on m_lightMesh.
			m_lightGlow = m_lightMesh.GetComponent<ItemGlow>();
			m_lightGlow.m_glowColor = m_lightFunctionalColor;
		}
	}
	
	public override void BTAIUseObject( Transform userAI )
	{
		if( mv_active )
		{
			BTEnemySight enemySight = userAI.GetComponent<BTEnemySight>();
			
			if( enemySight )
			{
				Vector3 playerPosition = enemySight.mv_personalLastSighting;
				
				// DEF.RESET_POSITION marks that no personal sighting is stored, so the alarm is
				// aimed at where the dead body was seen instead.
				if( playerPosition == DEF.RESET_POSITION )
				{
					playerPosition = enemySight.mv_deadBodySightingPosition;
				}
				
				m_alarmSystem.SetOffAlarm( playerPosition );
			
				// You set off the alarm by seeing a dead guy and looking at the alarm box
				if( enemySight.mv_deadBodyEnemyCore != null && enemySight.mv_deadBodyEnemyCore.IsDead() && enemySight.mv_deadBodyEnemyCore.IsKilledByPlayer() )
				{
					m_alarmSystem.DeadBodySeen();
				}
			}
		}
	}
	
	protected override void InitAdditionalOptimizations()
	{
	}
	
	protected override void PerformAdditionalOptimizations()
	{
	}
	
	/// <summary>
	/// Wraps mv_active in AlarmBoxSaveData and lets the Serializer singleton convert it to the
	/// caller's type T.
	/// </summary>
	public T GetSaveData<T>()
	{
		return Serializer.singleton.GetSerializedData<T>( CreateSaveData() );
	}

	protected AlarmBoxSaveData CreateSaveData()
	{
		AlarmBoxSaveData alarmBoxSaveData = new AlarmBoxSaveData( mv_active );
		return alarmBoxSaveData;
	}	
	
	public void RestoreFromSave<T>( T data )
	{
		AlarmBoxSaveData savedData = Serializer.singleton.GetDeserializedData<AlarmBoxSaveData,T>( data );
		
		// A null result means the data could not be turned into AlarmBoxSaveData. The box then
		// keeps its current state.
		if( savedData == null )
		{
			Debug.Log( "AlarmBox.RestoreFromSave: Error, save data passed in cannot cast to AlarmBoxSaveData.  Cannot restore. " );
			return;
		}
		
		try
		{
			MakeCurrentUseableStopGlowing();
			
			// Restoring the flag before recolouring lets a box saved as destroyed come back with
			// the destroyed light, without replaying sound, text or the achievement.
			mv_active = savedData.m_active;
			
			if( mv_active == false )
			{
				SetDestroyedAlarmBoxColors();
			}
			else
			{
				SetNotDestroyedAlarmBoxColors();
			}
		}
		catch( System.NullReferenceException nullReferenceException )
		{
			// A missing light mesh on the destroyed path throws inside SetDestroyedAlarmBoxColors
			// and lands here after mv_active has already been set.
			Debug.Log( "AlarmBox.RestoreFromSave: Error, tried to restore but some data was null. " + nullReferenceException.Message );
		}		
	}
}

[System.Serializable]
public class AlarmBoxSaveData
{
	public bool 			m_active;
	
	/// <summary>
	/// Leaves m_active at its default of false.
	/// </summary>
	public AlarmBoxSaveData()
	{
	}

	public AlarmBoxSaveData( bool active ) 
	{
		m_active = active;
	}
}
