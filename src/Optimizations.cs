using UnityEngine;

public class Optimizations : MonoBehaviour
{
    public  bool  m_optimizationsEnabled       = true;
    public  bool  m_useableOptimizationsEnabled = true;     // debug feature for characters to not optimize away useable objects
    public  float m_timeBetweenOptimizationChecks = 0.5f;

    public  float m_defaultDistanceForObjectDisable = 60.0f;
    public  float m_PS4DistanceForObjectDisable = 30.0f;
    public  float m_XB1DistanceForObjectDisable = 30.0f;
    public  float m_SwitchDistanceForObjectDisable = 30.0f;

    public  float m_distanceForFarFromPlayerLogic = 30.0f;
    [HideInInspector]
    public  float m_distanceSqrForObjectDisable;
    [HideInInspector]
    public  float m_distanceSqrForFarFromPlayerLogic;

    private PPClock m_clock;

    [HideInInspector]
    public bool m_resetOptimizations = false;
    private float m_resetTime = 0.0f;

    protected static Optimizations m_instance;

    public static Optimizations Instance
    {
        get
        {
            return m_instance;
        }
    }
    void Awake()
    {
        m_instance = this;
    }
    // Use this for initialization
    void Start ()
    {
        m_distanceSqrForFarFromPlayerLogic = m_distanceForFarFromPlayerLogic * m_distanceForFarFromPlayerLogic;
        m_clock = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<PPClock>();
        #if UNITY_PS4
        m_defaultDistanceForObjectDisable = m_PS4DistanceForObjectDisable;
        #endif
        #if UNITY_XBOXONE
        m_defaultDistanceForObjectDisable = m_XB1DistanceForObjectDisable;
        #endif
		#if UNITY_SWITCH
        m_defaultDistanceForObjectDisable = m_SwitchDistanceForObjectDisable;
        #endif
        m_distanceSqrForObjectDisable = m_defaultDistanceForObjectDisable * m_defaultDistanceForObjectDisable;
    }

    private enum ePerfTest { preStart, start, useableObjectsOff, max }

    private ePerfTest m_performanceTestCurrent = ePerfTest.start;

    void Update ()
    {
        if (m_resetOptimizations && (m_resetTime <= m_clock.time))
        {
            m_resetOptimizations = false;
            Debug.Log("UNSetting ResetOptimizations at " + m_clock.time);
        }
    }

    /// <summary>
    /// This resets optimizations after an event to make sure certain objects stay enabled
    /// m_resetOptimizations is a flag that the CheckForObjectsShouldBeDisabled loop will read
    /// </summary>
    public void ResetOptimizations()
    {
        m_resetOptimizations = true;
        m_resetTime = m_clock.time + 2.0f;
        Debug.Log("Setting ResetOptimizations at " + m_clock.time);
    }

    public void DoPerformanceTestCycle()
    {
        m_performanceTestCurrent++;
        if (m_performanceTestCurrent >= ePerfTest.max)
        {
            m_performanceTestCurrent = ePerfTest.start;
        }

        switch (m_performanceTestCurrent)
        {
            case ePerfTest.start:
                m_useableOptimizationsEnabled = true;
                DebugCheats.DebugPrintLong("START Perf State - useables ON");
                break;
            case ePerfTest.useableObjectsOff:
                m_useableOptimizationsEnabled = false;
                DebugCheats.DebugPrintLong("USEABLES OFF Perf State - useables OFF ");
                break;
            default:
                Debug.LogError("Unsupported PerfTest!");
                break;
        }

        ResetOptimizations();
    }
}
