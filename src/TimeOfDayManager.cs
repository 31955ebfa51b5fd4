/*
 * Blends one scene light from its starting look toward a target time-of-day light over a set
 * number of game-clock minutes, and switches which directional light is active. Awake finds the
 * PPClock on the CentralSystems object and Start records the clock time, so the blend measures
 * elapsed clock time plus any extra time added by captures. NextTimeOfDay steps the active
 * directional light and stops the blend. The current index, extra time and start time go through
 * Serializer for saving and are written back on restore.
 */
using UnityEngine;


public class TimeOfDayManager : MonoBehaviour, ISaveDataContainer
{
    public Light m_startingLight;
    public Light[] m_timeOfDayLights;
    public Light[] m_levelDirectionalLights;
    public int m_startingLightFromList;

    private int mv_currentTimeOfDay;
    private Quaternion m_startingRotation;
    private Color m_startingColor;
    private float m_startingIntensity;

    public float m_timeToTransitionMinutes = 10.0f;
    public float m_timeAdvanceOnCaptureMinutes = 3.0f;

    /// <summary>
    /// Seconds added on top of elapsed clock time; each capture pushes the blend forward.
    /// </summary>
    private float mv_extraTime;
    private float m_timeToTransition;
    private bool m_pauseTimeOfDay;

    private float mv_startTime;
    private PPClock m_clock;

    public bool m_disabled;

    private void Awake()
    {
        mv_currentTimeOfDay = m_startingLightFromList;
        InitLights();

        GameObject centralSystems = GameObject.FindGameObjectWithTag(Tags.centralSystems);
        m_clock = centralSystems.GetComponent<PPClock>();
    }

    private void Start()
    {
        // m_clock is found in Awake, which runs before Start; the blend counts from this clock
        // time.
        mv_startTime = m_clock.time;
    }

    private void InitLights()
    {
        SetActiveTimeOfDay(mv_currentTimeOfDay);

        // The starting values are captured only when a target light exists, matching the check in
        // Update.
        if (m_timeOfDayLights.Length > 0)
        {
            m_startingRotation = m_startingLight.transform.rotation;
            m_startingColor = m_startingLight.color;
            m_startingIntensity = m_startingLight.intensity;
        }
        // Minutes are converted to seconds to match the clock, so 10 minutes gives 600.
        m_timeToTransition = m_timeToTransitionMinutes * 60;
    }

    private void Update()
    {
        if(!m_pauseTimeOfDay)
        {
            if (m_startingLight != null)
            {
                if ( m_timeOfDayLights.Length > 0 )
                {
                    // With a 600 s transition, 150 s elapsed and one 180 s capture, the weight is
                    // 330 / 600 = 0.55. The Lerp calls clamp it to 0..1, so past the end the light
                    // stays at the target. Only the first time-of-day light is used as the target.
                    float weight = ( m_clock.time - mv_startTime + mv_extraTime ) / m_timeToTransition;

                    Color newColor = Color.Lerp( m_startingColor, m_timeOfDayLights[0].color, weight );
                    m_startingLight.color = newColor;

                    float newIntensity = Mathf.Lerp( m_startingIntensity, m_timeOfDayLights[0].intensity, weight );
                    m_startingLight.intensity = newIntensity;

                    Quaternion newRotation = Quaternion.Lerp( m_startingRotation, m_timeOfDayLights[0].transform.rotation, weight );
                    m_startingLight.transform.rotation = newRotation;
                }
            }
        }
    }

    public void AdvanceTimeOnCapture()
    {
        // With the default 3 minutes, each call adds 180 seconds.
        mv_extraTime += m_timeAdvanceOnCaptureMinutes * 60f;
    }

    private void SetActiveTimeOfDay(int whichTimeOfDay)
    {
        if(m_disabled)
        {
            return;
        }

        for (int x = 0; x < m_levelDirectionalLights.Length; x++)
        {
            if (x == whichTimeOfDay)
            {
                m_levelDirectionalLights[x].gameObject.SetActive(true);
            }
            else
            {
                m_levelDirectionalLights[x].gameObject.SetActive(false);
            }
        }
    }

    public void NextTimeOfDay()
    {
        // Nothing in this class clears the pause, so once the time of day is stepped the blend
        // stops for good.
        m_pauseTimeOfDay = true;
        mv_currentTimeOfDay += 1;
        // The index wraps to 0 once it passes the last directional light.
        if (mv_currentTimeOfDay >= m_levelDirectionalLights.Length)
        {
            mv_currentTimeOfDay = 0;
        }
        SetActiveTimeOfDay(mv_currentTimeOfDay);
    }

    public T GetSaveData<T>()
    {
        Serializer serializer = Serializer.singleton;
        return serializer.GetSerializedData<T>(CreateSaveData(), false);
    }

    protected TimeOfDayManagerSaveData CreateSaveData()
    {
        return new TimeOfDayManagerSaveData(mv_currentTimeOfDay, mv_extraTime, mv_startTime);
    }

    public void RestoreFromSave<T>(T data)
    {
        Serializer serializer = Serializer.singleton;
        TimeOfDayManagerSaveData theData = serializer.GetDeserializedData<TimeOfDayManagerSaveData, T>(data);
        // A null result means the data could not be converted; the fields keep their current
        // values.
        if(theData == null)
        {
            Debug.Log("TimeOfDayManager.RestoreFromSave: Error, save data passed in cannot cast to TimeOfDayManagerSaveData.  Cannot restore. ");
            return;
        }
        try
        {
            // Only the fields are written: the next Update blends with the restored times, and the
            // active directional light is not switched here.
            mv_currentTimeOfDay = theData.m_currentTimeOfDay;
            mv_extraTime = theData.m_extraTime;
            mv_startTime = theData.m_startTime;
        }
        catch (System.NullReferenceException exc)
        {
            Debug.Log("TimeOfDayManager.RestoreFromSave: Error, tried to restore but some data was null. " + exc.Message);
        }
    }
}


[System.Serializable]
public class TimeOfDayManagerSaveData
{
    public int m_currentTimeOfDay;
    public float m_extraTime;
    public float m_startTime;

    public TimeOfDayManagerSaveData()
    {
    }

    public TimeOfDayManagerSaveData(int currentTimeOfDay, float extraTime, float startTime)
    {
        m_currentTimeOfDay = currentTimeOfDay;
        m_extraTime = extraTime;
        m_startTime = startTime;
    }
}
