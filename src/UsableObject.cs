/*
 * Base for objects the player or enemies can interact with. Awake caches the player, clock and
 * gaze-manager components from the objects tagged Player and CentralSystems. It then computes the
 * world-space usage offset and lets the subclass add its own setup. Entering or leaving the
 * trigger registers the object with the nearby player or enemy. Each Update switches colliders and
 * the renderer off when the player is far away, on a timer. It also keeps the glow running only
 * while something keeps renewing its stop time. Subclasses override the use, offset and animation
 * queries.
 */
using UnityEngine;

public abstract class UsableObject : MonoBehaviour 
{
  protected GameObject m_player;
  protected PlayerCore m_playerCore;
  protected PlayerMovement m_playerMovement;
  protected PlayerHealth m_playerHealth;
  protected PlayerInventory m_playerInventory;
  protected TobiiManager m_tobiiManager;
  protected PPClock m_clock;

  public bool m_hasUsagePoint;
  public Vector3 m_usagePointOffset;
  public bool m_hasUsagePointSecondary;
  public Vector3 m_usagePointOffsetSecondary;

  /// <summary>
  /// World-space form of m_usagePointOffset, set in Awake and again when the gizmo is drawn, so it
  /// follows the object's rotation at those moments.
  /// </summary>
  private Vector3 m_usagePointOffsetRotate;
  public eUsageAnimation m_usageAnimationType;
  public bool m_secondaryUsePrimaryUsagePoint = true;
  public eUsageAnimation m_usageAnimationSecondaryType = eUsageAnimation.BodySearch;
  public bool m_requireLineOfSight = true;
  
  public LevelScript m_scriptToTrigger;

  protected Collider[] m_colliders;
  protected Renderer m_renderer;
  protected bool m_rendererExists;
  public bool m_optimizationEnabled;
  /// <summary>
  /// Countdown to the next distance check. It starts at zero, so the first check runs on the first
  /// Update.
  /// </summary>
  protected float mv_remainingTime;
  /// <summary>
  /// Starts true because colliders and renderers begin enabled; only a change from this state
  /// touches them.
  /// </summary>
  protected bool mv_lastState = true;
  private ItemGlow m_glow;
  public float m_glowDuration = 0.1f;
  private float mv_glowStopTime;
  public GameObject m_glowOverrideObject;

  protected virtual void Awake()
  {
    m_player = GameObject.FindGameObjectWithTag("Player");
    m_playerCore       = m_player.GetComponent<PlayerCore>();
    m_playerMovement   = m_player.GetComponent<PlayerMovement>();
    m_playerHealth     = m_player.GetComponent<PlayerHealth>();
    m_playerInventory  = m_player.GetComponent<PlayerInventory>();

    GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
    m_clock            = centralSystems.GetComponent<PPClock>();
    m_tobiiManager     = centralSystems.GetComponent<TobiiManager>();

    SetupUsageOffset();

    m_colliders = gameObject.GetComponentsInChildren<Collider>();
    m_renderer = gameObject.GetComponentInChildren<Renderer>();
    m_rendererExists = (m_renderer != null);

    InitAdditionalOptimizations();

    if (m_glowOverrideObject != null)
    {
      m_glow = m_glowOverrideObject.GetComponent<ItemGlow>();
    }
    else
    {
      m_glow = gameObject.GetComponent<ItemGlow>();
    }
  }
  protected abstract void InitAdditionalOptimizations();

  protected virtual void Update()
  {
    Optimizations optimizations = Optimizations.Instance;
    // A reset pass forces every object back on right away, whatever its timer or distance.
    if (optimizations.m_useableOptimizationsEnabled || optimizations.m_resetOptimizations)
    {
      if (m_optimizationEnabled)
      {
        mv_remainingTime -= m_clock.deltaTime;
        if (mv_remainingTime < 0.0f || optimizations.m_resetOptimizations)
        {
          mv_remainingTime = optimizations.m_timeBetweenOptimizationChecks;
          Vector2 toPlayer;
          toPlayer.x = transform.position.x - m_playerCore.transform.position.x;
          toPlayer.y = transform.position.z - m_playerCore.transform.position.z;
          // Distance is measured on the XZ plane only. Example: object at (3, y, 4) and player at
          // the origin gives 25; with a threshold of 100 the object stays on.
          bool newState = (toPlayer.sqrMagnitude < optimizations.m_distanceSqrForObjectDisable);
          if (optimizations.m_resetOptimizations)
          {
            newState = true;
          }

          if (mv_lastState != newState)
          {
            // With no colliders the new state is still recorded, but the renderer and the subclass
            // hook are left untouched.
            if (m_colliders.Length > 0)
            {
              foreach (var curCollider in m_colliders)
              {
                curCollider.enabled = newState;
              }
              if (m_rendererExists)
              {
                m_renderer.enabled = newState;
              }
              PerformAdditionalOptimizations();
            }
            mv_lastState = newState;
          }
        }
      }
    }

    if (m_glow != null)
    {
      // The glow lapses once the clock passes the stop time that MakeCurrentUseableGlow last set,
      // so without renewal it lasts m_glowDuration.
      if (mv_glowStopTime < m_clock.time)
      {
        m_glow.StopGlowing();
      }
    }

    if (m_glow != null)
    {
      if (m_rendererExists && m_tobiiManager.DoTobiiUsableObjectsGlow())
      {
        // Gaze glow needs m_renderer, so a glowing object with no renderer skips it.
        if (m_tobiiManager.GazePointClose(m_renderer.bounds.center, m_renderer) == true)
        {
          MakeCurrentUseableGlow();
        }
      }
    }
  }
  protected abstract void PerformAdditionalOptimizations();

  void SetupUsageOffset()
  {
    // The Z component is negated, so an offset of (0, 0, 1) puts the usage point one unit behind
    // the object along -forward.
    m_usagePointOffsetRotate = m_usagePointOffset.x * transform.right +
                               m_usagePointOffset.y * transform.up +
                              -m_usagePointOffset.z * transform.forward;
  }

  protected virtual void OnTriggerEnter(Collider other)
  {
    // Registers with whichever character came near, so the player or an enemy can pick this object
    // from its nearby list. OnTriggerExit undoes this the same way.
    if (other.gameObject == m_player)
    {
      m_playerCore.AddNearbyUsableObject(this);
    }
    else if (other.gameObject.tag == "Enemy")
    {
      BTEnemyCore enemyCore = other.gameObject.GetComponent<BTEnemyCore>();
      if (enemyCore != null)
      {
        enemyCore.AddNearbyUsableObject(this);
      }
    }
  }

  protected virtual void OnTriggerExit(Collider other)
  {
    if (other.gameObject == m_player)
    {
      m_playerCore.RemoveNearbyUsableObject(this);
    }
    else if (other.gameObject.tag == "Enemy")
    {
      BTEnemyCore enemyCore = other.gameObject.GetComponent<BTEnemyCore>();
      if (enemyCore != null)
      {
        enemyCore.RemoveNearbyUsableObject(this);
      }
    }
  }

  /// <summary>
  /// The base object offers no interaction of any kind; subclasses override this to report what
  /// they allow.
  /// </summary>
  public virtual void GetUseType(out ePlayerInteractTypeUse curPlayerInteractUse,
                                 out ePlayerInteractTypeNonLethal curPlayerInteractNonLethal,
                                 out ePlayerInteractTypeThird curPlayerInteractThird,
                                 out ePlayerInteractTypeLethal curPlayerInteractLethal)
  {
    curPlayerInteractUse = ePlayerInteractTypeUse.none;
    curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
    curPlayerInteractThird = ePlayerInteractTypeThird.none;
    curPlayerInteractLethal = ePlayerInteractTypeLethal.none;
  }

  /// <summary>
  /// The base use only fires the linked script and reports success; the secondary use below does
  /// not fire it.
  /// </summary>
  public virtual bool UseObject()
  {
    if (m_scriptToTrigger != null)
    {
      m_scriptToTrigger.RequestSetOffTrigger();
    }

    return true;
  }

  public virtual bool UseObjectSecondary()
  {
    return true;
  }

  public virtual void EnableObject()
  {
  }

  public virtual void BTAIUseObject(Transform userAI)
  {
  }
  
  public bool IsAlarmBox()
  {
    bool isAlarmBox = false;
    if (GetComponent<AlarmBox>() != null)
    {
      isAlarmBox = true;
    }
    return isAlarmBox;
  }
  
  /// <summary>
  /// Falls back to the object's pivot when there is no usage point; the return value says whether
  /// the offset was applied.
  /// </summary>
  public bool GetUsagePosition(out Vector3 usagePosition)
  {
    usagePosition = transform.position;
    if (m_hasUsagePoint)
    {
      usagePosition = transform.position + m_usagePointOffsetRotate;
    }
    return m_hasUsagePoint;
  }
  /// <summary>
  /// The offset in the object's own axes, as the player's busy stand point turns it with the object.
  /// </summary>
  public bool GetUsageOffset(out Vector3 usageOffset)
  {
    usageOffset = m_usagePointOffset;
    return m_hasUsagePoint;
  }
  /// <summary>
  /// When the primary point is shared, this returns the primary offset and the primary flag and
  /// ignores the secondary fields. The interaction type is unused here and left for overrides.
  /// </summary>
  public virtual bool GetUsageOffsetSecondary(out Vector3 usageOffset, ePlayerInteractTypeNonLethal nonLethalInteractType)
  {
    if (m_secondaryUsePrimaryUsagePoint)
    {
      return GetUsageOffset(out usageOffset);
    }
    usageOffset = m_usagePointOffsetSecondary;
    return m_hasUsagePointSecondary;
  }
  public virtual eUsageAnimation GetUsageAnimation()
  {
    return m_usageAnimationType;
  }
  public virtual eUsageAnimation GetSecondaryUsageAnimation( ePlayerInteractTypeNonLethal nonLethalInteractType )
  {
    return m_usageAnimationSecondaryType;
  }

  /// <summary>
  /// Each call pushes the stop time forward, so gaze or other callers calling every frame keep the
  /// glow on, and it stops about m_glowDuration (default 0.1 s) after the last call.
  /// </summary>
  public void MakeCurrentUseableGlow()
  {
    if (m_glow != null)
    {
      mv_glowStopTime = m_clock.time + m_glowDuration;
      m_glow.StartGlowing();
    }
  }
  public void MakeCurrentUseableStopGlowing()
  {
    if (m_glow != null)
    {
      // Setting the stop time to now keeps Update from waiting for an old, later stop time.
      mv_glowStopTime = m_clock.time;
      m_glow.StopGlowingNow();
    }
  }

  void OnDrawGizmosSelected()
  {
    // Recomputed here so the sphere follows rotations made in the editor, which Awake never sees.
    SetupUsageOffset();

    Vector3 usagePosition;
    if (GetUsagePosition(out usagePosition))
    {
      Gizmos.color = Color.magenta;
      Gizmos.DrawWireSphere(usagePosition, 0.3f);
    }
  }
}
