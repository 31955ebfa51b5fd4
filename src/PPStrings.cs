/*
 * Loads localized text for the HUD, menus and tutorials through the I2 Localization library and
 * caches the common entries in public string fields. Awake finds the player, saved settings and
 * two font changers. Start then applies the saved language, which sets the I2 language, refills
 * every cached field and swaps fonts. Lookups build a key from a prefix plus an enum member name
 * and go through GetString, which prefers a female variant in Russian. A static helper maps the
 * operating system language to a supported language on first launch.
 */
using UnityEngine;
using System.Collections.Generic;

public class PPStrings : MonoBehaviour
{
    /// <summary>
    /// These fields hold no localized text until Start has run, and InitializeUIStrings overwrites
    /// all of them each time a language is applied, so any value set in the scene is replaced.
    /// </summary>
    [HideInInspector] public string DONTLEAVEEARLY;
    [HideInInspector] public string BULLET;
    [HideInInspector] public string BULLETS;
    [HideInInspector] public string SHELL;
    [HideInInspector] public string SHELLS;
    [HideInInspector] public string DART;
    [HideInInspector] public string DARTS;
    [HideInInspector] public string INVTITLEITEMS;
    [HideInInspector] public string INVTITLESWAP;
    [HideInInspector] public string USED;
    [HideInInspector] public string GUNS;
    [HideInInspector] public string COSTUMEREMOVED;
    [HideInInspector] public string NOTHINGUSEFUL;
    [HideInInspector] public string SEARCHING;
    [HideInInspector] public string INSERTION;
    [HideInInspector] public string TOSHOW;
    [HideInInspector] public string TOSWAP;
    [HideInInspector] public string TOTAKE;
    [HideInInspector] public string TOTAKEALL;
    [HideInInspector] public string ADDEDTOINVENTORY;
    [HideInInspector] public string COUNTDOWN;
    [HideInInspector] public string TOCLOSE;
    [HideInInspector] public string TOVIEW;
    [HideInInspector] public string TOSELECT;
    [HideInInspector] public string FORITEMS;
    [HideInInspector] public string TOUNEQUIP;
    [HideInInspector] public string TOEQUIP;
    [HideInInspector] public string TOUSE;
    [HideInInspector] public string FORNOTES;
    [HideInInspector] public string TOUNHIDE;
    [HideInInspector] public string TOFORCEOPEN;
    [HideInInspector] public string TOSEARCHBODY;
    [HideInInspector] public string TOSEARCHBODYAGAIN;
    [HideInInspector] public string TOSEARCH;
    [HideInInspector] public string TOSEARCHAGAIN;
    [HideInInspector] public string TOTURNON;
    [HideInInspector] public string TOTALK;
    [HideInInspector] public string TOHAVEWAIT;
    [HideInInspector] public string TOHAVEFOLLOW;
    [HideInInspector]
    public string TODISABLEWITHMETALSHARD;
    [HideInInspector]
    public string NEEDMETALSHARDTODISABLE;
    [HideInInspector] public string TOEXIT;
    [HideInInspector] public string TOCARRYBODY;
    [HideInInspector] public string TOSUBDUE;
    [HideInInspector] public string TOSTASHBODY;
    [HideInInspector] public string TORETRIEVEBODY;
    [HideInInspector] public string SKIPDIALOG;
    [HideInInspector] public string TOHIDEINSIDE;
    [HideInInspector] public string CANTHIDEWHENINSIGHT;
    [HideInInspector] public string HASSTASHEDBODY;
    [HideInInspector] public string TOTURNOFFALARM;
    [HideInInspector] public string NEEDOVERRIDEWIRE;

    [HideInInspector]
    public string TOJOINMISSION;

    [HideInInspector] public string TOGIVE;
    [HideInInspector] public string TOKILL;
    [HideInInspector] public string TOSHOVE;

    [HideInInspector]
    public string TOVIEWDOCUMENT;

    [HideInInspector]
    public string FORMAP;

    [HideInInspector]
    public string TOOPENINVENTORY;

    [HideInInspector]
    public string NOTES;


    [HideInInspector]
    public string TUTORIALHOLDTOSPRINT;

    [HideInInspector]
    public string TUTORIALHOLDVIEWCONES; 

    [HideInInspector]
    public string TUTORIALFORMAP; 

    [HideInInspector]
    public string TUTORIALHOLDTOAIM;

    [HideInInspector]
    public string TUTORIALHOLDTOFIRE;

    [HideInInspector]
    public string TUTORIALHOLDTOTHROW;

    /// <summary>
    /// Filled in Awake; GetString reads the player's gender from m_playerSetup and the current
    /// language from m_savedSettings.
    /// </summary>
    PlayerCharSetup m_playerSetup;
    SavedSettings m_savedSettings;

    /// <summary>
    /// Each font changer swaps fonts for its own UI tree when the language changes, so glyphs for
    /// the new script can display.
    /// </summary>
    FontChanger m_hudFontChanger;
    FontChanger m_mainMenuFontChanger;

    /// <summary>
    /// Static so DetectLanguage can use it without an instance; all three Chinese system languages
    /// map to the single Chinsese entry.
    /// </summary>
    static Dictionary<SystemLanguage, eLanguages> m_langDict = new Dictionary<SystemLanguage, eLanguages>
    {
        { SystemLanguage.English, eLanguages.English},
        { SystemLanguage.Chinese, eLanguages.Chinsese},
        { SystemLanguage.ChineseSimplified, eLanguages.Chinsese},
        { SystemLanguage.ChineseTraditional, eLanguages.Chinsese},
        { SystemLanguage.Japanese, eLanguages.Japanese},
        { SystemLanguage.Russian, eLanguages.Russian}
    };

    /// <summary>
    /// Indexed by the integer value of eLanguages, so the order of these names must match the
    /// enum's declaration order, and each name must match a language name in the I2 data.
    /// </summary>
    string[] m_languageStrings = { "English", "Chinese (simplified)", "Russian", "Japanese"};

    /// <summary>
    /// The scene must contain objects tagged Player, GameController and UISystem. Awake runs before
    /// any Start, so these references are ready when Start applies the language.
    /// </summary>
    void Awake()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player").gameObject;
        m_playerSetup = player.GetComponent<PlayerCharSetup>();

        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_savedSettings = gameController.GetComponent<SavedSettings>();

        HUDManager hud = HUDManager.GetHudManager();
        m_hudFontChanger = hud.GetComponent<FontChanger>();

        UIController uiControl = GameObject.FindGameObjectWithTag("UISystem").GetComponentInChildren<UIController>();
        m_mainMenuFontChanger = uiControl.GetComponent<FontChanger>();
    }
   //needs to be delayed, so strings don't get localized before changed at loadup
    void Start()
    {
        SetupLocalization();

    }

   

    /// <summary>
    /// Each value goes through GetString, so it reflects the language and player gender at the time
    /// of the call. The fields keep those values until this method runs again, and it is only
    /// called from SetLocalizationLanguage.
    /// </summary>
    void InitializeUIStrings()
    {
        DONTLEAVEEARLY = GetString("hud_DontLeaveEarly");
        BULLET         = GetString("hud_bullet");
        BULLETS        = GetString("hud_bullets");
        SHELL          = GetString("hud_shell");
        SHELLS         = GetString("hud_shells");
        DART           = GetString("hud_dart");
        DARTS          = GetString("hud_darts");
        INVTITLEITEMS  = GetString("hud_Items");
        INVTITLESWAP   = GetString("hud_PickAnItemToSwap");
        USED           = GetString("hud_used");
        GUNS           = GetString("hud_guns"); 
        COSTUMEREMOVED = GetString("hud_SpottedDisguiseRemoved"); 
        NOTHINGUSEFUL  = GetString("hud_NothingUseful"); 
        SEARCHING      = GetString("hud_Searching"); 
        INSERTION      = GetString("hud_Insertion"); 

        // Input strings
        TOSHOW         = GetString("hud_ToShow");
        TOSWAP         = GetString("hud_ToSwap"); 
        TOTAKE         = GetString("hud_ToTake"); 
        TOTAKEALL      = GetString("hud_ToTakeAll"); 
        ADDEDTOINVENTORY = GetString("hud_AddedToInventory"); 
        COUNTDOWN      = GetString("hud_Countdown"); 
        TOCLOSE        = GetString("hud_ToClose"); 
        TOVIEW         = GetString("hud_ToView"); 
        TOSELECT       = GetString("hud_ToSelect"); 
        FORITEMS       = GetString("hud_ForItems"); 
        TOUNEQUIP      = GetString("hud_ToUnequip"); 
        TOEQUIP        = GetString("hud_ToEquip"); 
        TOUSE          = GetString("hud_ToUse"); 
        FORNOTES       = GetString("hud_ForNotes"); 
        TOUNHIDE       = GetString("hud_ToUnhide"); 
        TOFORCEOPEN    = GetString("hud_ToForceOpen"); 
        TOSEARCHBODY   = GetString("hud_ToSearchBody"); 
        TOSEARCHBODYAGAIN = GetString("hud_ToSearchBodyAgain"); 
        TOSEARCH       = GetString("hud_ToSearch"); 
        TOSEARCHAGAIN  = GetString("hud_ToSearchAgain"); 
        TOTURNON       = GetString("hud_ToTurnOn"); 
        TOTALK         = GetString("hud_ToTalk"); 
        TOHAVEWAIT     = GetString("hud_ToHaveWait"); 
        TOHAVEFOLLOW   = GetString("hud_ToHaveFollow"); 
        TODISABLEWITHMETALSHARD = GetString("hud_ToDisableWithMetalShard"); 
        NEEDMETALSHARDTODISABLE = GetString("hud_NeedMetalShardToDisable"); 
        TOEXIT         = GetString("hud_ToExit");
        TOCARRYBODY    = GetString("hud_ToCarryBody");
        TOSUBDUE       = GetString("hud_ToSubdue");
        TOSTASHBODY    = GetString("hud_ToStashBody");
        TORETRIEVEBODY = GetString("hud_ToRetrieveBody");
        SKIPDIALOG     = GetString("hud_SkipDialog");
        TOHIDEINSIDE   = GetString("hud_ToHideInside");
        CANTHIDEWHENINSIGHT = GetString("hud_CantHideWhenInSight");
        HASSTASHEDBODY = GetString("hud_HasStashedBody");
        TOTURNOFFALARM = GetString("hud_ToTurnOffAlarm");
        NEEDOVERRIDEWIRE = GetString( "hud_NeedOverrideWire" );
        TOJOINMISSION = GetString( "hud_ToJoinMission" );


        TOGIVE         = GetString("hud_ToGive");
        TOKILL         = GetString("hud_ToKill");
        TOSHOVE        = GetString("hud_ToShove");
        TOVIEWDOCUMENT = GetString("hud_ToViewDocument");
        FORMAP         = GetString("hud_ForMap");
        TOOPENINVENTORY = GetString("hud_ToOpenInventory");
        NOTES          = GetString("hud_Notes");



        // Some keys do not follow the field names, for example TUTORIALHOLDTOFIRE reads
        // "tutorial_ToFire", so check the key rather than the field name when editing entries.
        TUTORIALHOLDTOSPRINT = GetString("tutorial_HoldToSprint");
        TUTORIALHOLDVIEWCONES = GetString("tutorial_HoldViewCones");
        TUTORIALFORMAP = GetString("tutorial_ForMap");
        TUTORIALHOLDTOAIM = GetString("tutorial_HoldToAim");
        TUTORIALHOLDTOFIRE = GetString("tutorial_ToFire");
        TUTORIALHOLDTOTHROW = GetString("tutorial_ToThrow");
        
    }

    /// <summary>
    /// This getter and the ones after it build the key from a fixed prefix plus the enum member's
    /// name, so renaming an enum member changes its key and the localization data must be renamed
    /// to match.
    /// </summary>
    public string GetConvChoiceTypeString(eConvChoice theConvChoice)
    {
        string id = "hud_" + theConvChoice.ToString();
        return GetString(id);
    }

    public string GetNPCNameString(NPCName theNPC)
    {
        string id = "npc_" + theNPC.ToString();
        return GetString(id);
    }

    public string GetInsertionLocationString(eInsertionLocation theInsertion)
    {
        string id = "insertion_" + theInsertion.ToString();
        return GetString(id);
    }

    public string GetInventoryObjectNameString(eInventoryName theInventoryObject)
    {
        string id = "inv_" + theInventoryObject.ToString();
        return GetString(id);
    }

    public string GetInventoryObjectDescriptionString(eInventoryName theInventoryObject)
    {
        string id = "invdesc_" + theInventoryObject.ToString();
        return GetString(id);
    }

    public string GetInventoryObjectUseString(eInventoryUseText theUseText)
    {
        string id = "invuse_" + theUseText.ToString();
        return GetString(id);
    }
    public string GetLevelObjectUseString(eObjectUseText theUseText)
    {
        string id = "object_" + theUseText.ToString();
        return GetString(id);
    }

    public string GetChapterTitleString(eChapterTitles chapterEnum)
    {
        string id = "chaptitle_" + chapterEnum.ToString();
        return GetString(id);
    }

    public string GetEndingTitleString(eEndingChapterTitleEnum endingEnum)
    {
        string id = "endtitle_" + endingEnum.ToString();
        return GetString(id);
    }

    public string GetEndingDescriptionString( eEndingChapterTitleEnum   endingEnum)
    {
        string id = "enddesc_" + endingEnum.ToString();
        return GetString(id);
    }

    public string GetEndingSongString(eEndingSongEnum   songIndex)
    {
        string id = "endsong_" + songIndex.ToString();
        return GetString(id);
    }

    public string GetDifficultyDescriptionString( eDifficultyLevels  difficultyLevel)
    {
        // The enum name is appended with no separator, unlike the underscore-ended prefixes
        // elsewhere.
        string id = "ui_DifficultyDescription" + difficultyLevel.ToString();
        return GetString(id);
    }

    public string GetTutorialBlockString( eTutorialTextBlocks  tutorialBlock)
    {
        // The error is only logged, and the lookup still runs with the key built from none or
        // Count.
        if (tutorialBlock == eTutorialTextBlocks.none || tutorialBlock == eTutorialTextBlocks.Count)
        {
            Debug.LogError("Invalid Tutorial Text Block request!");
        }
        string id = "tutorialblock_" + tutorialBlock.ToString();
        return GetString(id);
    }

    public string GetCantSaveReasonString(eCantSave cantSave)
    {
        string id = "cantsave_" + cantSave.ToString();
        return GetString(id);
    }



    public string GetMainObjectiveString(eMainObjectives whichMainObjective)
    {
        string id = "obj_" + whichMainObjective.ToString();
        return GetString(id);
    }

    public string GetSubObjectiveString(eSubObjectives whichSubObjective)
    {
        string id = "subobj_" + whichSubObjective.ToString();
        return GetString(id);
    }

    public string GetGraphicsQualityString(eGraphicsQuality graphicsQuality)
    {
        string id = "ui_GraphicsQuality" + graphicsQuality.ToString();
        return GetString(id);
    }

    /// <summary>
    /// Only Russian uses the "__F" female variants in GetString.
    /// </summary>
    bool CurrentLanaguageHasGenderStrings()
    {
        return ( m_savedSettings.mv_currentLanguage == eLanguages.Russian );
    }
     
    /// <summary>
    /// False only for Japanese and Chinsese, which callers can use to decide whether text is split
    /// on spaces.
    /// </summary>
    public bool CurrentLangugatesHasSpaces()
    {
        return ( m_savedSettings.mv_currentLanguage != eLanguages.Japanese && m_savedSettings.mv_currentLanguage != eLanguages.Chinsese );
    }

    public bool CurrentLangugatesHasLineBreaks()
    {
        // True only for Japanese.
        return ( m_savedSettings.mv_currentLanguage == eLanguages.Japanese );    
    }

    public bool DisplayNoteSubtitles()
    {
        // True for every language except English.
        return ( m_savedSettings.mv_currentLanguage != eLanguages.English );
    }

    public string GetString(string tag)
    {
        string text;
        // For a female player in Russian, the "__F" key is tried first. For example, "hud_ToTake"
        // looks up "hud_ToTake__F" and falls back to "hud_ToTake" if that comes back empty. In
        // every other case only the plain key is read.
        if(CurrentLanaguageHasGenderStrings() && m_playerSetup.mv_gender == ePlayerGender.Female)
        {
            text = I2.Loc.ScriptLocalization.Get(tag + "__F");    
            if(text == string.Empty)
            {
                text = I2.Loc.ScriptLocalization.Get(tag);
            }
        }
        else
        {
            text = I2.Loc.ScriptLocalization.Get(tag);
        }

        return text;
    }

    public void SetupLocalization()
    {
        // forceInit is true, so the strings and the I2 language are set even though the saved
        // language already equals the one passed.
        SetLocalizationLanguage( m_savedSettings.mv_currentLanguage, true );
    }

    /// <summary>
    /// Does nothing when the saved settings were not found. The I2 language and cached strings are
    /// updated on a forced call or when the language differs from the saved one.
    /// </summary>
    public void SetLocalizationLanguage( eLanguages languageToSet, bool forceInit )
    {
        if(m_savedSettings != null)
        {
            // This comparison must run before the saved language is overwritten further down;
            // updating it first would make every change look like no change.
            if(forceInit || (languageToSet != m_savedSettings.mv_currentLanguage))
            {
                // Casting the enum to an index relies on m_languageStrings matching eLanguages in
                // order.
                I2.Loc.LocalizationManager.CurrentLanguage = m_languageStrings[(int)languageToSet];
                // Must come after setting CurrentLanguage so the fields are read in the new
                // language.
                InitializeUIStrings();

                // Fonts are swapped on every non-forced change and on a forced start in any
                // language other than English, so the default fonts stay untouched at startup when
                // English is loaded.
                if (!forceInit || (languageToSet != eLanguages.English))
                {
                    m_hudFontChanger.ChangeAllFonts(languageToSet);
                	m_mainMenuFontChanger.ChangeAllFonts(languageToSet);
                }
            }

            // Saving the new language here means a later call with the same language is skipped
            // unless forceInit is set.
            if(languageToSet != m_savedSettings.mv_currentLanguage)
            {
                m_savedSettings.mv_currentLanguage = languageToSet;
            }
        }
    }

    public string GetLanguageString( eLanguages languageToSet)
    {
        // Gives the I2 language name for a language, using the same index mapping as
        // SetLocalizationLanguage.
        return m_languageStrings[(int)languageToSet];
    }

    /// <summary>
    /// Needs no instance and no saved settings, so it can pick a language before this component
    /// exists. System languages not in m_langDict fall back to English; for example,
    /// ChineseTraditional gives Chinsese and German gives English.
    /// </summary>
    public static eLanguages DetectLanguage()
    {
        eLanguages currentLanguage = eLanguages.English;
        SystemLanguage systemLanguage = Application.systemLanguage;

        if (m_langDict.ContainsKey(systemLanguage))
        {
            currentLanguage = m_langDict[systemLanguage];
        }

        return currentLanguage;
    }
}
