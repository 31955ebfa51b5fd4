/*
 * Holds a snapshot of one enemy's sight, alert, flee and dead-body state as public fields in a
 * Serializable class so it can be saved and read back. The full constructor copies each argument
 * into its field, storing Unity Vector3 positions as Float3 and storing the dead body's
 * BTEnemyCore as an ID from UniqueSaveIDManager rather than as an object reference.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemySightSaveData
{
    public bool m_seePlayerAsEnemyCurrent;
    public bool m_doInvestigationCurrent;

    public float m_playerSpottedCounter;
    public float m_playerLastSpottedTime;
    public float m_playerInvestigateCounter;
    public bool m_playerInSight;
    public bool m_inFleeState;
    public float m_threatSightTime;
    public Float3 m_personalLastSighting;
    public float m_personalLastSightingTimeLastSet;
    public bool m_playerInShootingRange;

    // Chaos 2.0 stuff
    public bool m_reactingToChaosNow;
    public float m_lastAlarmReactedToTime;
    public float m_optimizeShutoffTime;

    public Float3 m_deadBodySightingPosition;
    public int m_deadBodyEnemyCoreUniqueID;
    public bool m_playerStuckMeUp;

    /// <summary>
    /// Leaves every field at its C# default: false for flags, 0 for counters, times and the ID.
    /// </summary>
    public EnemySightSaveData() { }

    public EnemySightSaveData(bool seePlayerAsEnemyCurrent, bool doInvestigationCurrent, float playerSpottedCounter, float playerLastSpottedTime, float playerInvestigateCounter,
        bool playerInSight, bool inFleeState, float threatSightTime, Vector3 personalLastSighting, float personalLastSightingTimeLastSet, bool playerInShootingRange, bool reactingToChaosNow,
        float lastAlarmReactedToTime, float optimizeShutoffTime, Vector3 deadBodySightingPosition, BTEnemyCore deadBodyEnemyCore, bool playerStuckMeUp)
    {
        m_seePlayerAsEnemyCurrent = seePlayerAsEnemyCurrent;
        m_doInvestigationCurrent = doInvestigationCurrent;
        m_playerSpottedCounter = playerSpottedCounter;
        m_playerLastSpottedTime = playerLastSpottedTime;
        m_playerInvestigateCounter = playerInvestigateCounter;
        m_playerInSight = playerInSight;
        m_inFleeState = inFleeState;
        m_threatSightTime = threatSightTime;
        // Both positions are kept as Float3 values built from the Vector3 arguments, not as
        // Vector3 fields.
        m_personalLastSighting = new Float3(personalLastSighting);
        m_personalLastSightingTimeLastSet = personalLastSightingTimeLastSet;
        m_playerInShootingRange = playerInShootingRange;
        m_reactingToChaosNow = reactingToChaosNow;
        m_lastAlarmReactedToTime = lastAlarmReactedToTime;
        m_optimizeShutoffTime = optimizeShutoffTime;
        m_deadBodySightingPosition = new Float3(deadBodySightingPosition);
        // The BTEnemyCore argument is reduced to the int returned by UniqueSaveIDManager, so no
        // component reference is kept in this object.
        m_deadBodyEnemyCoreUniqueID = UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior(deadBodyEnemyCore);
        m_playerStuckMeUp = playerStuckMeUp;
    }
}
