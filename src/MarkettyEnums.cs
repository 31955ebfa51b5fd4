/// <summary>
/// This file should only be dealing for constants and enums!
/// </summary>

/// <summary>
/// The locations a spawner can choose to spawn
/// </summary>
public enum eInsertionLocation
{
    /// <summary>
    /// none comes first so that a zero or unset insertion location means no choice was made.
    /// </summary>
    none,
    WestNearPavillion,
    EastRoad,
    SouthwestRiver,
    EastWoods,
    NorthWoods,
    MainRoad,
    Cemetery,
    SouthWoods,
    WestOfMainRoad,
    WestFields,
    NortheastWoods,
    NorthwestWoods
}

public enum eInventoryName
{
    /// <summary>
    /// none is the zero value, so an empty slot or default field holds no item.
    /// </summary>
    none,
    BeansLetters,
    MarketyJournal,
    AlarmClock,
    MetalShard,
    AlarmWire,
    /// <summary>
    /// The number in a bullet or dart name is the count in the pickup, not a variant;
    /// PistolBullets8 holds eight.
    /// </summary>
    PistolBullets1,
    PistolBullets2,
    PistolBullets3,
    PistolBullets4,
    PistolBullets5,
    PistolBullets8,
    RifleBullets1,
    RifleBullets2,
    RifleBullets3,
    ShotgunBullets1,
    ShotgunBullets2,
    ShotgunBullets3,
    TranqDarts2,
    TranqDarts3,
    TranqRifleDarts2,
    TranqRifleDarts3,
    Chloroform,
    TranqSyringe,
    ClothingCivilian,
    ClothingGuard,
    ClothingGuardRed,
    FoodBanana,
    FoodCasavaChips,
    FoodCasavaCornbread,
    FoodEddoeSandwich,
    FoodFriedPlantain,
    FoodGravyRiceBall,
    FoodStaleBread,
    HealthCyanide,
    HealthMedicalKit,
    HealthPainkillers,
    Pistol,
    Rifle,
    Shotgun,
    TranqGun,
    TranqRifle,
    MissionBrochure,
    SouthAmericaMap,
    NewsReloaction,
    LetterFromHome,
    HandwrittenLetter,
    PostcardFromAlex,
    IsaacDevotionalCard,
    RebeccaDevotionalCard,
    RevolutionaryPinSet,
    NewsClippingBreakfast,
    NewsClippingInternship,
    AlexLetterHome,
    ReportAboutAlex,
    IsaacCardScripture,
    LetterfromaCampinCuba,
    LetterfromStellaPt2,
    LetterfromStella,
    NewspaperHeadlines,
    CJMNewspaperHeadlines,
    OralHistoryKeeAnne,
    OralHistoryTheresa,
    OralHistoryBillie,
    OralHistoryScooter,
    OralHistoryCharles,
    PhotoOfErnest,
    PhotoOfFarmWorkers,
    PhotoOfIris,
    ReelToReelTape,
    LyricSheet,
    LetterFromStellaPt3,
    PinsCollectiveVictory,
    PinsLightintheDarkness,
    PinLiveTogether,
    PinCJM,
    PinLoveInDeed,
    MemofromCharles,
    LetterToColonelRotimi,
    LetterFromBeansDraft,
    PostcardToBeans,
    LetterToBeans,
    LetterFromBeansFlagged,
    LetterToBeansFlagged,
    MarkettyJournalPage,
    MarkettyJournalPage2,
    LetterToEmma,
    LunaSecretLetter,
    AlexsRequestToIsaac,
    FTMemoJulia,
    ScrawledNoteSunshine,	
    ScrawledNoteGossip,		
    ScrawledNoteCages,		
    ScrawledNoteHealth,		
    RebeccaCardStrength,
    IsaacCardWithYou,
    DefacedIsaacCard,
    DefacedRebeccaCard,
    OralHistoryAlex,
    SpecialOrder,
    ReportAboutKeeAnne,
    NoteAboutRebecca,
    PostcardToBeansLater,
    LetterFromBeansUnsent,
    LetterFromJulia1,
    LetterFromJulia2,
    LetterFromJulia3,
    LetterFromJulia4,
    LetterFromJulia5,
    PostcardfromPatrick,
    MarkettyJournalPage3,
    LetterFromEmma,
    FreedomTownOutlineMap,
    FreedomTownBuildingsMap,
    FreedomTownMapAlexArea,
    FreedomTownMapAlexCabin,
    FreedomTownWalkersMap,
    WorkSchedule,
    YourStuff,
	/// <summary>
	/// These were added at the end, after YourStuff, which keeps every earlier member's number the
	/// same; new items should go at the end too if the numbers are stored.
	/// </summary>
	PortableRadio,
	RifleBullets6,
	ShotgunBullets6,
	TranqDarts5
}

/// <summary>
/// Item type
/// </summary>
public enum eInvObjectType
{
    None,
    Note,
    Useable,
    Map,
    NonUseable
}

public enum eInvObjectSpecialType
{
    None,
    Script1,
    /// <summary>
    /// Max stays last so that it can serve as the count of special types; add new types above it.
    /// </summary>
    CollectorPins,
    Max
}

/// <summary>
/// Costume type
/// </summary>
public enum ECostumeType
{
    none,
    regular,
    better,
    better2
}

/// <summary>
/// eLogicState
/// </summary>
public enum eLogicState
{
	/// <summary>
	/// ignore is the zero value, so a default field leaves the state unchanged rather than setting
	/// it true or false.
	/// </summary>
	ignore,
	True,
	False
}

/// <summary>
/// Objective state to set
/// </summary>
public enum eSetObjectiveState
{
	/// <summary>
	/// ignore is the zero value, so a default field leaves the objective unchanged.
	/// </summary>
	ignore,
	Active,
	Completed
}

/// <summary>
///  Player's gender
/// </summary>
public enum ePlayerGender
{
    Male,
    Female
};
public enum ePlayerSkinShade
{
    Light,
    MediumLight,
    Medium,
    MediumDark,
    Dark
};

/// <summary>
/// Graphics quality
/// </summary>
public enum eGraphicsQuality
{
    Simple,
    Good,
    Beautiful,
    Fantastic,
    /// <summary>
    /// count stays last and equals the number of real quality levels, 4 here; add new levels above
    /// it.
    /// </summary>
    count
};

//The Language used for the generic string bank
public enum eLanguages
{
    English,
    /// <summary>
    /// The spelling Chinsese is the member name in use; changing it changes every reference.
    /// </summary>
    Chinsese,
    Russian,
    Japanese,
    /// <summary>
    /// count equals the number of languages, 4, and must stay last.
    /// </summary>
    count
};

//Reasons why we cant save
public enum eCantSave
{
	Alarm,
	InPursuit,
	CarryingABody,
	Captured,
	Conversation,
	Busy,
	Dead
}


/// <summary>
/// rotation axis?
/// </summary>
public enum eRotationAxis
{
    RightX,
    UpY,
    ForwardZ
};

///
/// Narratives
///

public enum eNarrativeScenario
{
    IsaacDarkRebeccaDark,
    IsaacDarkRebeccaLight,
    IsaacLightRebeccaDark,
    IsaacLightRebeccaLight,
    /// <summary>
    /// Count is 4, one for each Isaac/Rebecca light/dark pair.
    /// </summary>
    Count
};



///
/// Conversation
/// 

/// <summary>
/// conv bank
/// </summary>
public enum eConvBanks
{
    BankA,
    BankB,
    BankC,
    BankD,
    BankE,
    BankF,
    /// <summary>
    /// count is 6, the number of banks, so it can size arrays indexed by this enum.
    /// </summary>
    count,
};

/// <summary>
/// conv state
/// </summary>
public enum eConversationState
{
    HasntTalked,
    FirstTime,
    Returning,
    Spoke,
    /// <summary>
    /// count sits in the middle, so it equals 4 and covers only the first four states; TalkAgain
    /// and ConversationChoice come after it and fall outside any range sized by count.
    /// </summary>
    count,
    TalkAgain,
    ConversationChoice
};

/// <summary>
/// eFollowDialogType
/// </summary>
public enum eFollowDialogType
{
	none,
	StartFollow,
	PauseFollow,
	WhileFollowing
}




/// <summary>
/// Player side of the dialog
/// </summary>
public enum eConvPlayerInput
{
    zero,
    first,
    second,
    third,
    count
};

/// <summary>
/// conv choice types
/// </summary>
public enum eConvChoice
{
    none,
    /// <summary>
    /// The // numbers mark the integer value of every second member, counting none as zero.
    /// </summary>
    AskAboutIsaac,          //1
    AskAboutRebecca,        //2
    AskAboutFreedomTown,
    AskAboutRiver,          //4
    AskAboutAmerica,        
    AskAboutKids,           //6
    AskAboutDiscipline,     
    AskAboutErnest,         //8
    AskAboutStella,
    AskAboutLeaving,        //10
    AskAnythingElse,
    AskAboutGuards,
    AskAboutJungle,
    AskAboutSickness,
    AskAboutTheTruth,
	/// <summary>
	/// Members from here on are not questions to ask but internal conversation actions.
	/// </summary>
	InternalReceiveObj,
	InternalFollow

}

//specific levels for a gun type
public enum eGunType
{
	Pistol,
	Rifle,
	PoisonDart,
	Shotgun,
	SuperDartRifle,
	/// <summary>
	/// count is 5 and must stay after the real gun types.
	/// </summary>
	count
};

public enum ePlayerInteractTypeNonLethal
{
	none,
	Subdue,
	CarryBody,
	Hide,
	ResetAlarm,
	ResetAlarmNeedObj,
	Unhide,
	HideBlocked,
	StashBody,
	RetrieveBody,
	TrunkHasBodyAlready,
	Talk,
	TakeFromSlot1,
	SearchWait,
	/// <summary>
	/// Appears in the talk prompt, though shown at the bottom of it.
	/// </summary>
	SkipDialog	//yes, but appears at bottom of talk
}

public enum eApocalypseCountdown
{
	none,
	Started,
	Blocked
}

public enum ePlayerInteractTypeThird
{
    none,
    Follow,
    Give,
    JoinCult,
    Show
};

public enum ePlayerInteractTypeLethal
{
	none,
	Kill
}

//when player presses E, these represent things that might happen.
public enum ePlayerInteractTypeUse
{
	none,
	SearchTrunk,
	SearchTrunkAgain,
	SearchBody,
	SearchBodyAgain,
	TakeFromTrunk,
	TakeFromTrunkEmpty,
	TakeFromBody,
	TakeFromBodyEmpty,
	Talk,
	CageBreakOut,
	Disable,
	DisableNeedObj,
	Unhide,
	ShoveDuplicate,
	SearchStanding,
	TurnOn,	//generic on/off character, TV space heater, etc
	StopFollowing,
	ResumeFollowing,
	SearchWait,
	CageClose,
	CurrentlyTalking,
	SearchTakeBlocked
}

//updates the interact text for use while highlighting a specific object type
public enum eObjectUseText
{
	none,
	ContentsBulletinBoard,
	ContentsDesk,
	ContentsTrunk,
	ContentsShed,
	ContentsCloset,
	ContentsBody
}

//updates the interact text for use while grabbing an object from a location
public enum eInventoryUseText
{
	none,
	loaded,
	clothing,
	eaten,
	taken,
	used,
	AlarmClockUse,
	ChloroformEquip,
	TranqSyringeEquip,
	equipped,
	PortableRadioUse
}

/// <summary>
/// Chapter titles
/// </summary>
public enum eChapterTitles
{
    GameStart,
    BigTimeMurderer,
    DetectedALot,
    Captured1st,
    Captured2nd,
    KilledIsaac,
    KilledRebecca,
    AlexFollows,
    AlexKilled,
    AlexTalkedToAndLeft,
    AlexCarried,
    BillieMet,
    CharlesMet,
    KeeAnneMet,
    ScooterMet,
    TheresaMet,
    None
};

public enum eAchievementStats
{
    Takedowns,
    NotesPickedUp,
    RocksDistraction,
    CharacterMet,
    CharacterQuestComplete, // friendly characters
    LocationsReached,
    CollectorPinsTotal,
    FinishedGameCount,
    FinishedAllScenarios,
    FinishedQuick,
    FinishedHard,
    FinishedImpossible,
    FinishedPacifist,
    FinishedNotDetected,
    SearchInStickUp,
    Captured,
    HidBody,
    NPCFreedFromCage,
    ScooterFreedFromCage,
    FiredGuns,
    WoreCostumes,
    AlarmSetOffs,
    AlarmDestroys,
    MapUpgrades,
    FinishedNoGuns,
    GamesStarted,
    EnduranceAchievement
}

public enum eEmoteType
{
	None,
	Investigate,
	InvestigateEnd,
	PlayerSeen,
	Praying,
	AngryShouting,
	Conversation,
	SubdueRecover
}


public enum eHidingState
{
	not,
	StartHide,
	Hidden,
	StartUnhide
}

public enum eDifficultyLevels
{
	/// <summary>
	/// The four levels run from easiest to hardest, so comparisons on the numeric value follow
	/// difficulty.
	/// </summary>
	Easy,
	Medium,
	Hard,
	Impossible
};


public enum ePlayerMoralityState
{
    MostlyNotDected,
    DetectedALot,
    BigtimeMurderer,
    AFewMurders
};


public enum eEndingChapterTitleEnum	//the chapter name when line color is based on end
{
	/// <summary>
	/// Prefixes are built as I, A or N, then R, A or N, naming the Isaac and Rebecca state; each
	/// group of members shares one prefix.
	/// </summary>
	IARA_AlexLeft,  //I and A and R and A	r
	IARA_AlexRescued,
	IARA_OneKilled,
	IARA_BothKilled,
	IARA_Pacifist,

	IARN_AlexLeft,	//I and A and R and N	r
	IARN_AlexRescued,
	IARN_RebeccaKilled,
	IARN_IsaacKilled,
	IARN_Pacifist,

	INRA_AlexLeft,	//I and N and R and A	r
	INRA_AlexRescued,
	INRA_IsaacKilled,
	INRA_RebeccaKilled,
	INRA_Pacifist,

	/// <summary>
	/// The trailing letter after each group prefix (r or g) marks the line colour used for that
	/// group.
	/// </summary>
	INRN_EitherKilled,  //I and N and R and N		g
	INRN_AlexExtracted,
	INRN_AlexLeft,
	INRN_Joined,

	/// <summary>
	/// count is 19, the total of the members above it.
	/// </summary>
	count
};
public enum eEndingSongEnum
{
	/// <summary>
	/// Members come in pairs, positive then negative, for each of the four narrative scenarios, so
	/// the order must stay in step with eNarrativeScenario.
	/// </summary>
	BothDarkPositive,
	BothDarkNegative,
	IsaacDarkRebeccaLightPositive,
	IsaacDarkRebeccaLightNegative,
	IsaacLightRebeccaDarkPositive,
	IsaacLightRebeccaDarkNegative,
	BothLightPositive,
	BothLightNegative
}
/// <summary>
/// Main objectives - using this to keep track of what to store in information storage
/// </summary>
public enum eMainObjectives
{
    none,
    FindAlexOpening,
    MetAlexObjective,
    AlexKilledObjective,
    PreOpeningObjective,
    FindPreacherIsaacDemo,
    FindPreacherIsaacMarkedDemo,
	FindAlexLookAtMap
};

/// <summary>
/// Sub objectives - using this to keep track of what to store in information storage
/// </summary>
public enum eSubObjectives
{
    none,
    KeeAnneObjective,
    TheresaObjective,
    BillieObjective,
    CharlesObjective,
    ScooterObjective1,
    ScooterObjective2,
    FindBillieObjective,
    FindCharlesObjective,
    FindKeeAnneObjective,
    FindTheresaObjective
};

/// <summary>
/// sublocation activities
/// </summary>
public enum eAIActivity
{
	None,
	Guard,
	Hoe,
	Conversation,
	Shoot,
	Stand,
	UseBox,
	HandsUp,    
	Preach,
	Pray,
	RifleIdleTemp, 
	ConversationTalk,
	Cowering,
	CoweringFromChaos,
	RockThrow,
	Upset,
	Fidget,
	Kneeling,
	Hammering,
	IntimidatedHeadDown,
	WorkAtTable,
	ConversationAttractTalk,
	PrayPraise,
	Read,
	Alerted,
	ConversationAttractTalkUpset,
	RevolutionaryFistRaised,
	ThreatenPistol,
	CapturedTalker,
	WorkTired,
	ConversationUrgent
};

/// <summary>
/// sublocation facing
/// </summary>
public enum eAIFacing
{
	None,
	ActivityTarget,
	Player,
	WaypointOrientation
};

/// <summary>
/// The possible argument for RotateTowards
/// </summary>
public enum EChangeEntity
{
    /// <summary>
    /// The change entity attribute would not be changed
    /// </summary>
    NoChange,
    /// <summary>
    /// The change entity attribute would be set to true
    /// </summary>
    TurnOn,
    /// <summary>
    /// The change entity attribute would be set to false
    /// </summary>
    TurnOff
};

//types of steel paware we use.  Helps to update dialog etc
public enum eGlobalObjectType
{
	none,
	Residential,
	GuardShack,
	Laundry,
	Chapel,
	Food,
	AggriConstruct,
	Desks
};


//PA type here for audio management
public enum eAudioType
{
	Conversation,
	SFX,
	Music,
	PAVoice
};

//map marker types here
public enum eMapMarkerSize
{
	small,
	big,
	quadrant,
};

//map marker quadrant selection
public enum eMapQuadrants
{
	None,
	UpperLeft,
	UpperRight,
	LowerLeft,
	LowerRight
}

/// <summary>
/// Subdue tyoe
/// </summary>
public enum ESubdueType
{
    Close,
    Ranged,
    CloseLethal
};

/// <summary>
/// Damage sound type
/// </summary>
public enum eDamageSoundType
{
	None,
	TookDamage,
	Death,
	LethalTakedown,
	NonLethalTakedown,
	Shoving
};

/// <summary>
/// give type
/// </summary>
public enum eGiveObjectState
{
	unset,
	NotGiven,
	Given,
	GivenDiscussed
};



/// <summary>
/// maintain
/// </summary>
public enum eApocalypseState
{
	none,    
	IsaacAndRebecca,
	IsaacOnly,
	RebeccaOnly,
	FightUntilDeath
};

//update the STRING BANK here (english etc) in the 
//STRING BANK too
public enum eHelpTextPrompt
{
	None,
	Sprint,
	MapView,
	ViewMode,
	ThrowRock,
	AimMode
}

/// <summary>
/// For checking if an NPC has ANIMATION ANIMATION Props
/// </summary>
public enum eAnimationProp
{
    DeadFaceUp,
    DeadCage,
    DeadFaceDown,
    RandomDead,
    TiedToPost,
    DeadSpreadEagle,
    TiedToPostStanding,
    IdleTest,
    KneelingHeadDown,
    LyingDown,
    LyingDownHandOnBelly,
    LyingDownOnSide,
	RandomDeadMoreOptions
};

public enum ePreacherMorality
{
    Light,
    Dark,
    /// <summary>
    /// count is 2, the number of morality values.
    /// </summary>
    count
};

public enum ePreacherAffair
{
    IsaacAffair,
    RebeccaAffair,
    count
};

public enum eTobiiTutorialTextBlocks
{
    none,
    ExtendedView,
    RevealBuilding,
    Highlight,
    SightCones,
    Aim
};

/// <summary>
/// eTutorialTextBlocks
/// </summary>
public enum eTutorialTextBlocks
{
	/// <summary>
	/// none is index 0; the numbered blocks start at 1.
	/// </summary>
	none,   //0 index for original game - the rest are 1+
	TrespassersBad,
	AlarmBoxes,
	TakedownHelp,
	GuysWakeUp,
	Costumes,
	/// <summary>
	/// Count is 6 and counts none, so the real blocks are 1 to 5.
	/// </summary>
	Count
};

public enum eSpecialNPCType
{
    None,
    Alex,
    Isaac,
    Rebecca,
    Survivor,
};

public enum eSpecialNPCStatusNew
{
    none,
    Start,
    TalkedTo,
    Dead,
    InCage,
    /// <summary>
    /// The spelling Unoconscious is the member name in use, so references must match it.
    /// </summary>
    Unoconscious,
};

/// <summary>
/// The animation the player does when using an object
/// </summary>
public enum eUsageAnimation
{
    None,
    StandingBox,
    StandingCage,
    StandingNoOrient,
    GenericArmFlip,
    HideCloset,
    UnhideCloset,
    HideTrunk,
    UnhideTrunk,
    BodySearch,
    DeskSearch
};

public enum e_FadeDirection
{
    FADE_IN,
    FADE_OUT,
    FADE_NONE
};

//which map a map pickup is replaced with
public enum eWhichMap
{
    None,
    TargetQuadrant,
    TargetSpecific
};

//tutorial actions, indexes SavedSettings.m_tutorialCompleted
public enum eTutorialTextSet
{
    Aiming,
    Sprinting,
    SightCones,
    LookingAtMap,
    CompRepRocks,
    Count
};
