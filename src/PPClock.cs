/*
 * Supplies a game time that can be shifted by an offset, while passing Unity's other time values
 * straight through. Awake zeroes the offset and clears UniqueSaveIDManager's dictionary. Update
 * recomputes the shifted time each frame, and SetTime changes the offset. The properties are
 * virtual so a subclass can override them.
 */
using UnityEngine;

public class PPClock : MonoBehaviour 
{
	// Use this for initialization
	private void Awake()
	{
        m_timeOffset = 0;
        // Seeds the value so time is readable before the first Update.
        m_currentTime = Time.time;

        Debug.Log("JUST RESET THE RICKITYTICKI-DICTIONARY ============================================================================================");
        UniqueSaveIDManager.ClearDictionary();
    }
	
	// Update is called once per frame
    private void Update()
    {
        // The shifted time only refreshes here, so a read earlier in the same frame returns last
        // frame's value.
        m_currentTime = Time.time + m_timeOffset;
    }

    virtual public float time
    {
        get
        {
            return m_currentTime;
        }
    }

    virtual public float realtimeSinceStartup
    {
        get
        {
            return Time.realtimeSinceStartup;
        }
    }
    
    virtual public float unscaledTime
    {
        get
        {
            return Time.unscaledTime;
        }
    }

    virtual public float deltaTime
    {
        get
        {
            return Time.deltaTime;
        }
    }

    virtual public float unscaledDeltaTime
    {
        get
        {
            return Time.unscaledDeltaTime;
        }
    }

    virtual public float timeScale
    {
        get
        {
            return Time.timeScale;
        }
    }

    virtual public float fixedDeltaTime
    {
        get
        {
            return Time.fixedDeltaTime;
        }
    }

    public void SetTimeScale(float newTimeScale)
    {
        Time.timeScale = newTimeScale;
    }

    public void SetFixedDeltaTime(float newFixedDeltaTime)
    {
        Time.fixedDeltaTime = newFixedDeltaTime;
    }

    public void SetTime(float newCurrentTime)
    {
        // Example: with Time.time at 100, SetTime(40) gives an offset of -60. time reports 40 only
        // after the next Update, then advances with Time.time.
        m_timeOffset = newCurrentTime - Time.time; 
    }

    public bool GameIsPaused()
    {
        // An exact comparison, so only a scale of exactly zero counts as paused.
        return timeScale == 0f;
    }
    
    private float m_timeOffset;
    private float m_currentTime; 
}
