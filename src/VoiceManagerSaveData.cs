/*
 * Serializable snapshot of a voice manager's conversation, follow, object-giving and PA voice
 * state, filled in one step by the full constructor.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VoiceManagerSaveData
{
    public bool m_canBeTalkedToNow;
    public bool m_canReceiveObjectsNow;
    public bool m_canBeAskedToFollowPlayer;
    public bool m_followPlayer;
    public bool m_pauseFollowingPlayer;
    /// <summary>
    /// Holds one eGiveObjectState per entry; no field is initialised here, so after the
    /// parameterless constructor this list stays null.
    /// </summary>
    public List<eGiveObjectState> m_desiredObjectState;
    public eGiveObjectState m_gunGiveState;
    public eGiveObjectState m_joinCultState;
    public int m_currentDesiredObject;
    public bool m_stopWaypointTalking;
    public float m_currentVoiceEndTime;
    public eConversationState m_conversationState;
    public bool m_currentlyTalkingToPlayer;
    public bool m_voiceRunning;
    public float m_PAVoiceOfftime;
    public bool m_gameLogicPAVoiceOn;
    public bool[]  m_convChoiceBankValid;

    /// <summary>
    /// Parameterless constructor leaves all fields at their defaults, for deserialization.
    /// </summary>
    public VoiceManagerSaveData()
    {
    }

    /// <summary>
    /// Parameters map one-to-one, in order, onto the fields of the same name.
    /// </summary>
    public VoiceManagerSaveData(bool canBeTalkedToNow, bool canReceiveObjectsNow, bool canBeAskedToFollowPlayer, bool followPlayer, bool pauseFollowingPlayer, 
                                List<eGiveObjectState> desiredObjectState, eGiveObjectState gunGiveState, eGiveObjectState joinCultState, 
                                int currentDesiredObject, bool stopWaypointTalking, float currentVoiceEndTime, eConversationState conversationState, 
                                bool currentlyTalkingToPlayer, bool voiceRunning, float PAVoiceOfftime, bool gameLogicPAVoiceOn, bool[] convChoiceBankValid)
    {
        m_canBeTalkedToNow = canBeTalkedToNow;
        m_canReceiveObjectsNow = canReceiveObjectsNow;
        m_canBeAskedToFollowPlayer = canBeAskedToFollowPlayer;
        m_followPlayer = followPlayer;
        m_pauseFollowingPlayer = pauseFollowingPlayer;
        // The list and the bool array are stored as references, not copied, so later changes the
        // caller makes to them show up in this snapshot until it is serialized; a null argument
        // stays null.
        m_desiredObjectState = desiredObjectState;
        m_gunGiveState = gunGiveState;
        m_joinCultState = joinCultState;
        m_currentDesiredObject = currentDesiredObject;
        m_stopWaypointTalking = stopWaypointTalking;
        m_currentVoiceEndTime = currentVoiceEndTime;
        m_conversationState = conversationState;
        m_currentlyTalkingToPlayer = currentlyTalkingToPlayer;
        m_voiceRunning = voiceRunning;
        m_PAVoiceOfftime = PAVoiceOfftime;
        m_gameLogicPAVoiceOn = gameLogicPAVoiceOn;
        m_convChoiceBankValid = convChoiceBankValid;
    }
}
