/*
 * Holds a serializable snapshot of morality and story progress, filled from live game values by
 * the full constructor. Enum arguments are stored as their integer values. The chapter list is
 * copied element by element into a fresh list. Friendly NPC components are reduced to unique save
 * IDs through UniqueSaveIDManager. The parameterless constructor leaves every field at its
 * default, for code that fills the fields itself.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable()]
public class MoralitySystemSaveData
{
    /// <summary>
    /// This and the other int fields ending in Enum, plus m_preacherAffair, hold the integer value
    /// of the enum passed to the constructor, so reading them back needs a cast to the matching
    /// enum type.
    /// </summary>
    public int m_moralityIsaacEnum;
    public int m_moralityRebeccaEnum;
    public int m_preacherAffair;
    public int m_alarmSetOffs;
    public int m_alarmDeadBodies;
    public int m_playerMurders;
    public int m_playerMoralityStateEnum;
    public int m_collectedNoteCount;
    public int m_totalNoteCount;
    public int m_alexNPCStatusEnum;
    public int m_isaacNPCStatusEnum;
    public int m_rebeccaNPCStatusEnum;
    public bool m_suppressCapture;
    public float m_startTime;
    public float m_startTimeUnscaled;
    public List<eChapterTitles> m_chapterTitlesDone;
    /// <summary>
    /// One ID from UniqueSaveIDManager per friendly NPC, in the order of the list passed in; no
    /// object references are kept.
    /// </summary>
    public List<int> m_friendlyNPCInLevelID;
    public bool m_keeAnneSpecialEnding;
    public int m_triggeredApocalypseStateEnum;
    public int m_triggerFinalApocalypseEnum;
    public bool m_apocalypseAborted;
    public bool m_didIsaacRebeccaPositions;
    public int m_triggerCampSecondStateEnum;
    public int m_PAdialogMiddleStateEnum;
    public bool m_finalStateTriggered;
    public float m_postAlexDetectedTimer;
    public int m_apocalypseCountdownStateEnum;

    /// <summary>
    /// Leaves every field at its default, with both lists null until something assigns them.
    /// </summary>
    public MoralitySystemSaveData()
    {
    }

    public MoralitySystemSaveData(
        ePreacherMorality moralityIsaac,
        ePreacherMorality moralityRebecca,
        ePreacherAffair preacherAffair,
        int alarmSetOffs,
        int alarmDeadBodies,
        int playerMurders,
        ePlayerMoralityState playerMoralityState,
        int collectedNoteCount,
        int totalNoteCount,
        eSpecialNPCStatusNew alexNPCStatus,
        eSpecialNPCStatusNew isaacNPCStatus,
        eSpecialNPCStatusNew rebeccaNPCStatus,
        bool suppressCapture,
        float startTime,
        float startTimeUnscaled,
        List<eChapterTitles> chapterTitlesDone,
        bool keeAnneSpecialEnding,
        eApocalypseState triggeredApocalypseState,
        eLogicState triggerFinalApocalypse,
        bool apocalypseAborted,
        bool didIsaacRebeccaPositions,
        eLogicState triggerCampSecondState,
        eLogicState PAdialogMiddleState,
        bool finalStateTriggered,
        float postAlexDetectedTimer,
        eApocalypseCountdown apocalypseCountdownState,
        List<BTEnemyCore> friendlyNPCInLevel
        )
    {
        this.m_moralityIsaacEnum = (int)moralityIsaac;
        this.m_moralityRebeccaEnum = (int)moralityRebecca;
        this.m_preacherAffair = (int)preacherAffair;
        this.m_alarmSetOffs = alarmSetOffs;
        this.m_alarmDeadBodies = alarmDeadBodies;
        this.m_playerMurders = playerMurders;
        this.m_playerMoralityStateEnum = (int)playerMoralityState;
        this.m_collectedNoteCount = collectedNoteCount;
        this.m_totalNoteCount = totalNoteCount;
        this.m_alexNPCStatusEnum = (int)alexNPCStatus;
        this.m_isaacNPCStatusEnum = (int)isaacNPCStatus;
        this.m_rebeccaNPCStatusEnum = (int)rebeccaNPCStatus;
        this.m_suppressCapture = suppressCapture;
        this.m_startTime = startTime;
        this.m_startTimeUnscaled = startTimeUnscaled;
        // Copies into a new list, so later edits to the caller's list do not change this snapshot;
        // chapterTitlesDone must not be null or the foreach throws.
        this.m_chapterTitlesDone = new List<eChapterTitles>();
        foreach (eChapterTitles title in chapterTitlesDone)
        {
            this.m_chapterTitlesDone.Add(title);
        }

        {
            // friendlyNPCInLevel must also be non-null; an empty list yields an empty ID list.
            this.m_friendlyNPCInLevelID = new List<int>();
            foreach (var npc in friendlyNPCInLevel)
            {
                this.m_friendlyNPCInLevelID.Add(UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior(npc));
            }
        }


        this.m_keeAnneSpecialEnding = keeAnneSpecialEnding;
        this.m_triggeredApocalypseStateEnum = (int)triggeredApocalypseState;
        this.m_triggerFinalApocalypseEnum = (int)triggerFinalApocalypse;
        this.m_apocalypseAborted = apocalypseAborted;
        this.m_didIsaacRebeccaPositions = didIsaacRebeccaPositions;
        this.m_triggerCampSecondStateEnum = (int)triggerCampSecondState;
        this.m_PAdialogMiddleStateEnum = (int)PAdialogMiddleState;
        this.m_finalStateTriggered = finalStateTriggered;
        this.m_postAlexDetectedTimer = postAlexDetectedTimer;
        this.m_apocalypseCountdownStateEnum = (int)apocalypseCountdownState;

    }

}
