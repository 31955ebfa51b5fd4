/// <summary>
/// Characters met.
/// </summary>
public enum NPCName
{
    /// <summary>
    /// As the first member, none has value 0, which is the value any NPCName field holds before it
    /// is assigned. The characters then count up from 1 (Isaac) to 8 (Theresa) in declaration
    /// order, so inserting a member shifts the numeric value of every member after it.
    /// </summary>
    none,
    Isaac,
    Rebecca,
    Alex,
    Billie,
    Charles,
    KeeAnne,
    Scooter,
    Theresa,
}

/// <summary>
/// The type of the data that was saved.
/// </summary>
public enum EGameObjectSaveDataType
{
    /// <summary>
    /// Tagged is 0, so a GameObjectSaveData created with default values reports Tagged until its
    /// type field is set. Spawned is 1.
    /// </summary>
    Tagged,
    Spawned
}

/// <summary>
/// Basic string entries.
/// </summary>
public static class STRINGBANK
{
    // UI
    public const string ui_ConfirmEraseSaveData = "ui_ConfirmEraseSaveData";
    /// <summary>
    /// Each member is a const, so its string is copied into every referencing assembly at compile
    /// time. Code built against an older value keeps that value until it is rebuilt. The value, not
    /// the field name, is the key text, and most values repeat their field name exactly.
    /// </summary>
    public const string ui_ConfirmRevertSettings = "ui_ConfirmRevertSettings";
    /// <summary>
    /// The value ui_ConfirmEraseSaveGame differs from the field name, so any entry for this prompt
    /// has to be keyed by the value. It is also a different string from ui_ConfirmEraseSaveData
    /// above, so the two prompts resolve to separate entries.
    /// </summary>
    public const string ui_ConfirmStartNewGameEraseSave = "ui_ConfirmEraseSaveGame";
    public const string ui_ConfirmLoadGame = "ui_ConfirmLoadGame";
    public const string ui_TotalEndingsAchieved = "ui_TotalEndingsAchieved";
    public const string ui_Pick = "ui_Pick";
    public const string ui_SongPlayed = "ui_SongPlayed";
    public const string ui_ToChoose = "ui_ToChoose";
    public const string ui_ToSelect = "ui_ToSelect";
    public const string ui_ToQuitToMain = "ui_ToQuitToMain";
    public const string ui_ToResetMap = "ui_ToResetMap";
    public const string ui_ToContinue = "ui_ToContinue";
    public const string ui_Continue = "ui_Continue";
    /// <summary>
    /// The value ui_ReturnToMainMenu is longer than the field name, and a key lookup matches on the
    /// value.
    /// </summary>
    public const string ui_ReturnToMain = "ui_ReturnToMainMenu";

    // Controls
    public const string controls_KeysUnavailable = "controls_KeysUnavailable";

    // In game alerts
    public const string alarm_Destroyed = "alarm_Destroyed";
    /// <summary>
    /// These sit with alarm_Destroyed above. All three are distinct strings, so each alarm alert
    /// can carry its own text.
    /// </summary>
    public const string alarm_Reset = "alarm_Reset";
    public const string alarm_AlreadyDestroyed = "alarm_AlreadyDestroyed";

    // Story
    public const string intro_1 = "intro_1";
    /// <summary>
    /// The intro keys are numbered 1 to 4, but nothing in this class ties them together. A fifth
    /// would need both a new constant here and its own text entry.
    /// </summary>
    public const string intro_2 = "intro_2";
    public const string intro_3 = "intro_3";
    public const string intro_4 = "intro_4";

    public const string pregame_1 = "pregame_1";
    /// <summary>
    /// pregame_2alpha breaks the plain numbering of pregame_1. Building a key as "pregame_" plus 2
    /// gives "pregame_2", which does not match, so this key has to be reached through the constant
    /// itself.
    /// </summary>
    public const string pregame_2alpha = "pregame_2alpha";
    
    /// <summary>
    /// Each ending key is ending_, then a code such as L1A, then the outcome, and its value repeats
    /// the field name.
    /// </summary>
    public const string ending_L1A_AlexRescued_AnyDark = "ending_L1A_AlexRescued_AnyDark";
    public const string ending_L1B_AlexRescued_BothGood = "ending_L1B_AlexRescued_BothGood";
    public const string ending_L1C_AlexStayed_BothGood = "ending_L1C_AlexStayed_BothGood";
    public const string ending_L1D_AlexStayed_Mixed = "ending_L1D_AlexStayed_Mixed";
    /// <summary>
    /// This shares the L1D code with the key above but differs after it, so they are two separate
    /// keys. A match on the "ending_L1D" prefix alone would select both.
    /// </summary>
    public const string ending_L1D_AlexStayed_BothDark = "ending_L1D_AlexStayed_BothDark";
    public const string ending_L1E_AlexKilled = "ending_L1E_AlexKilled";
    public const string ending_L1F_JoinedCult = "ending_L1F_JoinedCult";
    public const string ending_L1G_AlexKilledCarriedOut = "ending_L1G_AlexKilledCarriedOut";
    public const string ending_L1H_AlexStayed_VicActionsDark = "ending_L1H_AlexStayed_VicActionsDark";
    public const string ending_L1I_AlexStayed_VicActionsUnsure = "ending_L1I_AlexStayed_VicActionsUnsure";
    public const string ending_L2A_Murderer = "ending_L2A_Murderer";
    public const string ending_L2A2_IsaacDead = "ending_L2A2_IsaacDead";
    public const string ending_L2A3_RebeccaDead = "ending_L2A3_RebeccaDead";
    public const string ending_L2A4_IsaacAndRebeccaDead = "ending_L2A4_IsaacAndRebeccaDead";
    public const string ending_L2B_AlexDead = "ending_L2B_AlexDead";
    /// <summary>
    /// L2G and L2H are declared before L2C. Constants are referenced by name, so their order in the
    /// class has no effect on lookups.
    /// </summary>
    public const string ending_L2G_IsaacKidnapped = "ending_L2G_IsaacKidnapped";
    public const string ending_L2H_RebeccaKidnapped = "ending_L2H_RebeccaKidnapped";
    public const string ending_L2C_AlexRescued = "ending_L2C_AlexRescued";
    public const string ending_L2D_PlayerDetected = "ending_L2D_PlayerDetected";
    public const string ending_L2E_PlayerUndetected = "ending_L2E_PlayerUndetected";
    public const string ending_L2F_JoinedCultSentLetter = "ending_L2F_JoinedCultSentLetter";
    public const string ending_L3A1_NowhereSafeIsaac_RebeccaDead = "ending_L3A1_NowhereSafeIsaac_RebeccaDead";
    public const string ending_L3A1b_NowhereSafeIsaac_RebeccaKidnapped = "ending_L3A1b_NowhereSafeIsaac_RebeccaKidnapped";
    public const string ending_L3A1c_IsaacFightOn_RebeccaKidnapped = "ending_L3A1c_IsaacFightOn_RebeccaKidnapped";
    public const string ending_L3A2_NowhereSafeRebecca_IsaacDead = "ending_L3A2_NowhereSafeRebecca_IsaacDead";
    public const string ending_L3A2b_RebeccaLosesPower_IsaacKidnapped = "ending_L3A2b_RebeccaLosesPower_IsaacKidnapped";
    public const string ending_L3A2c_RebeccaFightOn_IsaacKidnapped = "ending_L3A2c_RebeccaFightOn_IsaacKidnapped";
    /// <summary>
    /// These three Disperse keys spell the name as Issac in both the field name and the value.
    /// String keys compare character by character, so entries must use that same spelling.
    /// </summary>
    public const string ending_L3A3_DisperseIssacAndRebeccaDead_BothLight = "ending_L3A3_DisperseIssacAndRebeccaDead_BothLight";
    public const string ending_L3A4_DisperseIssacAndRebeccaDead_Mixed = "ending_L3A4_DisperseIssacAndRebeccaDead_Mixed";
    public const string ending_L3A5_DisperseIssacAndRebeccaDead_BothDark = "ending_L3A5_DisperseIssacAndRebeccaDead_BothDark";
    public const string ending_L3A6_NowhereSafeBoth = "ending_L3A6_NowhereSafeBoth";
    public const string ending_L3B_NowhereSafeIsaac = "ending_L3B_NowhereSafeIsaac";
    public const string ending_L3C_NowhereSafeRebecca = "ending_L3C_NowhereSafeRebecca";
    public const string ending_L3D_FightOnAfterDeaths = "ending_L3D_FightOnAfterDeaths";
    public const string ending_L3E_FightOnNoDeaths = "ending_L3E_FightOnNoDeaths";
    public const string ending_L3E2_FightOnIsaacKilled = "ending_L3E2_FightOnIsaacKilled";
    public const string ending_L3E3_FightOnRebeccaKilled = "ending_L3E3_FightOnRebeccaKilled";
    public const string ending_L3F_NowhereSafeUnprompted = "ending_L3F_NowhereSafeUnprompted";
    public const string ending_L3G_NowhereSafeUnpromptedIsaac = "ending_L3G_NowhereSafeUnpromptedIsaac";
    public const string ending_L3H_NowhereSafeUnpromptedRebecca = "ending_L3H_NowhereSafeUnpromptedRebecca";
    public const string ending_L3I_LiveOn = "ending_L3I_LiveOn";
    public const string ending_L3J_FightOnRebeccaKilledUnjustly = "ending_L3J_FightOnRebeccaKilledUnjustly";
    public const string ending_L3K_FightOnIsaacKilledUnjustly = "ending_L3K_FightOnIsaacKilledUnjustly";
    public const string ending_L3L_KeeAnneTakesOverKillsIsaac = "ending_L3L_KeeAnneTakesOverKillsIsaac";
    public const string ending_L3M_KeeAnneTakesOverKillsRebecca = "ending_L3M_KeeAnneTakesOverKillsRebecca";
    public const string ending_L3N_RebeccaTakesOver_IsaacImprisoned = "ending_L3N_RebeccaTakesOver_IsaacImprisoned";
    public const string ending_L3O_RebeccaFlees_IsaacImprisoned = "ending_L3O_RebeccaFlees_IsaacImprisoned";
    public const string ending_L3P_IsaacTakesOver_RebeccaImprisoned = "ending_L3P_IsaacTakesOver_RebeccaImprisoned";
    public const string ending_L3Q_Disperse_LeadersOutOfComission = "ending_L3Q_Disperse_LeadersOutOfComission";
    /// <summary>
    /// The ApocalypseAborted and ApocalypseInGame keys come in parallel sets for IsaacAndRebecca,
    /// Isaac and Rebecca. These echo the IsaacAndRebecca, IsaacOnly and RebeccaOnly members of
    /// eApocalypseState, though nothing in this class maps one to the other.
    /// </summary>
    public const string ending_L3R_ApocalypseAborted_IsaacAndRebecca = "ending_L3R_ApocalypseAborted_IsaacAndRebecca";
    public const string ending_L3S_ApocalypseAborted_Isaac = "ending_L3S_ApocalypseAborted_Isaac";
    public const string ending_L3T_ApocalypseAborted_Rebecca = "ending_L3T_ApocalypseAborted_Rebecca";
    public const string ending_L3U_ApocalypseInGame_IsaacAndRebecca = "ending_L3U_ApocalypseInGame_IsaacAndRebecca";
    public const string ending_L3V_ApocalypseInGame_Isaac = "ending_L3V_ApocalypseInGame_Isaac";
    public const string ending_L3W_ApocalypseInGame_Rebecca = "ending_L3W_ApocalypseInGame_Rebecca";
    public const string ending_L3X_ApocalypseInGamePKRebecca_Isaac = "ending_L3X_ApocalypseInGamePKRebecca_Isaac";
    public const string ending_L3Y_ApocalypseInGamePKIsaac_Rebecca = "ending_L3Y_ApocalypseInGamePKIsaac_Rebecca";
    /// <summary>
    /// The L4 keys follow the same naming, and each value again repeats its field name.
    /// </summary>
    public const string ending_L4A_IfOnlyStoppedIsaacAndRebecca = "ending_L4A_IfOnlyStoppedIsaacAndRebecca";
    public const string ending_L4B_IfOnlyStoppedIsaac = "ending_L4B_IfOnlyStoppedIsaac";
    public const string ending_L4C_IfOnlyStoppedRebecca = "ending_L4C_IfOnlyStoppedRebecca";
    public const string ending_L4D_IfOnlyLeftAlone = "ending_L4D_IfOnlyLeftAlone";

    // You died strings
    public const string youDiedString1PreAlex = "youDiedString1PreAlex";
    /// <summary>
    /// These keys continue text after the number. So "youDiedString" plus 2 yields
    /// "youDiedString2", which matches none of them, and the full constant must be used.
    /// </summary>
    public const string youDiedString2AlexDied = "youDiedString2AlexDied";
    public const string youDiedString3AlexFound = "youDiedString3AlexFound";
    public const string youDiedString4AlexTalkedTo = "youDiedString4AlexTalkedTo";

    // Replay info strings
    public const string replay_availableNextGame = "replay_availableNextGame";
    /// <summary>
    /// Each replay key is a separate constant with the same text as its name. Renaming a field here
    /// leaves the key text unchanged, but editing the string changes which entry is matched.
    /// </summary>
    public const string replay_friendlyCharacterToMeet = "replay_friendlyCharacterToMeet";
    public const string replay_inventoryObjectToFind = "replay_inventoryObjectToFind";
    public const string replay_newNoteCollection = "replay_newNoteCollection";
    public const string replay_newAlarmGuardType = "replay_newAlarmGuardType";
}
