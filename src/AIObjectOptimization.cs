/*
 * Switches an NPC's gameplay components on or off by its distance from the main camera, so distant
 * NPCs stop simulating and rendering. Awake caches the NPC's own components, the camera and the
 * shared PPClock. Start fetches the Optimizations singleton and the animator from
 * CharacterModelSwapper. Update counts down a timer. Each time it runs out, Update measures the
 * squared ground-plane distance and compares it with two thresholds from Optimizations. Crossing
 * the first threshold toggles colliders, AI, navigation, rendering and animation together;
 * crossing the second lets BTEnemyCore destroy the NPC or respawn its gun.
 */
using UnityEngine;

public class AIObjectOptimization : MonoBehaviour
{
    private Collider[] m_colliders;
    private BTEnemyCore m_enemyCore;
    private SearchBody m_searchBody;
    private BTEnemySight m_enemySight;
    private BTEnemyAnimation m_enemyAnimation;
    private BehaviorDesigner.Runtime.BehaviorTree m_behaviorTree;
    private UnityEngine.AI.NavMeshAgent m_navMeshAgent;
    private Animator m_animator;
    private Renderer m_renderer;
    private SightRadius m_sightRadius;
    private GameObject m_camera;
    private float m_remainingTime;
    private PPClock m_clock;
    private Optimizations m_optimizations;

    /// <summary>
    /// Both last-state flags start true, so nothing is toggled until a check first finds the NPC
    /// out of range; the components are expected to begin enabled.
    /// </summary>
    private bool m_lastStateOfRange = true;
    private bool m_lastStateOfFarFromPlayerLogic = true;

    void Awake()
    {
        m_camera = GameObject.FindGameObjectWithTag("MainCamera");
        m_colliders = this.gameObject.GetComponentsInChildren<Collider>();
        m_enemyCore = this.gameObject.GetComponent<BTEnemyCore>();
        m_searchBody = this.gameObject.GetComponent<SearchBody>();
        m_enemySight = this.gameObject.GetComponent<BTEnemySight>();
        m_enemyAnimation = this.gameObject.GetComponent<BTEnemyAnimation>();
        m_behaviorTree = this.gameObject.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
        m_navMeshAgent = this.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        m_renderer = gameObject.GetComponentInChildren<Renderer>();
        m_sightRadius = gameObject.GetComponentInChildren<SightRadius>();
        m_clock = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<PPClock>();
        // Starting at zero makes the first check run on the first frame with a positive delta
        // time, because zero minus that delta is below zero.
        m_remainingTime = 0;
    }

    void Start()
    {
        m_optimizations = Optimizations.Instance;

        m_animator = CharacterModelSwapper.SetupCharacter(this.gameObject);
    }

    void Update()
    {
        // Check if we should optimize
        if (m_optimizations.m_optimizationsEnabled && !m_enemyCore.DontOptimizeOffNPC())
        {
            // Check if time has accumulated.  No point in doing this every frame.
            m_remainingTime -= m_clock.deltaTime;
            // The timer is reset to the full interval and any overshoot is dropped, so checks are
            // at least m_timeBetweenOptimizationChecks apart in PPClock time.
            if (m_remainingTime < 0)
            {
                // reset timer
                m_remainingTime = m_optimizations.m_timeBetweenOptimizationChecks;

                // Determine distance to the camera on the ground plane
                Vector2 vectorToPlayer;
                // Height is ignored: x and z form a 2D vector whose squared length is compared
                // with squared thresholds, so no square root is needed. For example, 30 units away
                // on the ground gives 900, which is in range against a threshold of 2500.
                vectorToPlayer.x = transform.position.x - m_camera.transform.position.x;
                vectorToPlayer.y = transform.position.z - m_camera.transform.position.z;
                float distanceSqrFromCamera = vectorToPlayer.sqrMagnitude;

                // Determine if outside of the range
                bool newStateOfRange = distanceSqrFromCamera < m_optimizations.m_distanceSqrForObjectDisable;
                // A reset request forces the NPC into range, so everything is switched back on at
                // the next state change.
                if (m_optimizations.m_resetOptimizations)
                {
                    newStateOfRange = true;
                }


                // FarFromPlayer Logic
                bool newStateOfFarFromPlayerLogic = distanceSqrFromCamera < m_optimizations.m_distanceSqrForFarFromPlayerLogic;
                // This block runs on every crossing of the far threshold, whether the NPC moves
                // closer or farther away, and each action is gated by a per-NPC setting on
                // BTEnemyCore.
                if (m_lastStateOfFarFromPlayerLogic != newStateOfFarFromPlayerLogic)
                {
                    // Destroy the npc
                    if (m_enemyCore.DeleteNPCWhenOutOfRange())
                    {
                        m_enemyCore.DestroyNPC();
                    }

                    // Respawn NPC Guns
                    if (m_enemyCore.RespawnGunWhenOutOfRange())
                    {
                        m_enemyCore.RespawnGun();
                    }

                    m_lastStateOfFarFromPlayerLogic = newStateOfFarFromPlayerLogic;
                }


                // A change in the stataus should cause the system to update
                if (m_lastStateOfRange != newStateOfRange)
                {
                    // Enable an disable items as necessary
                    if (m_colliders.Length > 0)
                    {
                        // Every collider in the hierarchy is toggled, whereas only the first
                        // Renderer found among the children is cached and toggled below.
                        foreach (Collider col in m_colliders)
                        {
                            col.enabled = newStateOfRange;
                        }
                    }

                    // Core         
                    if (m_enemyCore)
                        m_enemyCore.enabled = newStateOfRange;

                    // Gun
                    if (m_enemyCore.mv_myGun)
                        m_enemyCore.mv_myGun.enabled = newStateOfRange;

                    // Search Body
                    if (m_searchBody)
                        m_searchBody.enabled = newStateOfRange;

                    // Enemy Sight
                    if (m_enemySight)
                    {
                        // The sight component is told the new state before its enabled flag
                        // changes.
                        m_enemySight.ResetSightOnOptimize(newStateOfRange);
                        m_enemySight.enabled = newStateOfRange;
                    }
                    
                    // Sight Radius
                    if (m_sightRadius)
                        m_sightRadius.enabled = newStateOfRange;
                    else
                        Debug.LogError("AI Has no sight radius???");

                    // Enemy Animation
                    m_enemyAnimation.enabled = newStateOfRange;

                    // Behavior Tree
                    if (m_behaviorTree)
                    {
                        m_behaviorTree.enabled = newStateOfRange;

                        // The tree reset is applied on both transitions, not only on coming back
                        // into range, whenever the core asks for it.
                        if(m_enemyCore.ResetBehaviorTreeWhenInRange())
                        {
                            m_enemyCore.ResetBehaviorTree();
                        }
                        
                    }

                    // Navmesh
                    if (m_navMeshAgent)
                        m_navMeshAgent.enabled = newStateOfRange;

                    // Mesh Renderers
                    if (m_renderer)
                        m_renderer.enabled = newStateOfRange;

                    // Animator
                    if (m_animator)
                        m_animator.enabled = newStateOfRange;

                    // Save the state for next time
                    m_lastStateOfRange = newStateOfRange;
                }
            }
        }
    }
}
