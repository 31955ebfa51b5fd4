/*
 * Drives the in-game heads-up display from one MonoBehaviour. Each frame, Update ages timed text
 * (the pickup stack, informational text, chapter title and subtitles), fades the lower-left health
 * panel and the lower-right equipment panel, rebuilds the context button prompts, moves the aim
 * cursor and routes inventory input. m_inventoryState is a small state machine (closed, note list,
 * note view, item list, map, trunk swap) that decides which panels show and what each input does.
 * Opening a view pauses the world through m_centralManager, closing unpauses it, and Update asks
 * for the pause again while a view stays open. Other scripts push content in through public calls,
 * and the expiry times kept against m_clock let Update hide or re-show each element later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class HUDManager : MonoBehaviour
{
	/// <summary>
	/// Which full-screen view owns input. Closed is the only state in which Update leaves gameplay
	/// actions alone. NoteView and MapView count for InventoryIsActive but not for
	/// AnyInventoryOpen, which covers only the three list views.
	/// </summary>
	public enum eInvState
	{
		Closed,
		NoteInventory,
        NoteView,
        UseableInventory,
        MapView,
        InventorySwap
	}
    /// <summary>
    /// Slots of the lower-right panel. count is not a slot; it is the array length InitHUDItemLists
    /// uses, so any new slot must go before it.
    /// </summary>
    private enum eLowerRightHUDItems
    {
        gunAmmo,
        chloroform,
        costume,
        count
    }

	/// <summary>
	/// Switched on in DoHUDAwake ahead of the HideNotes, HideMap and tutorial hide calls, so those
	/// calls then decide which parts stay visible.
	/// </summary>
	public GameObject[]	m_groupersShowOnAwake;
	public Text			m_frameRateDisplay;

	[Header ( "Inventory" )]
	public Image		m_inventoryBackground;
	public Image		m_equippedBackground;
	public Image		m_ammoBackground;
	public Image		m_itemDescriptionBackground;

	public Text[]				m_useableInventoryElementText;
	public Image[]				m_useableInventoryElementImage;
    public Image[]              m_useableInventoryEquipIcon;
	/// <summary>
	/// Row objects built in InitializeUseableInventory, one per entry of
	/// m_useableInventoryElementText. The item list and the note list both draw into these same
	/// rows, and their count sets how many entries fit in the scrolling window.
	/// </summary>
	private InventoryElement[]	m_useableInventoryElement;

	public Text		m_equippedInventoryTitle;
	public Text[]	m_equippedInventoryElementText;
	public Image[]	m_equippedInventoryElementImage;

	public Text		m_noUseableElement;

	public Color		m_useableInventoryElementColor;
	public Color		m_useableInventoryElementColorSelected;
	public Color		m_equippedInventoryElementColor;

	public Image		m_inventoryUpElement;
	public Image		m_inventoryDownElement;
	public Color 		m_inventoryArrowColorSelected;
	public Color 		m_inventoryArrowColorUnselected;
	
	public Text			m_inventoryTitle;
	public Text			m_itemDescriptionText;
	public Text			m_itemDescriptionName;
	public Image		m_itemDescriptionIcon;
	public Text			m_itemDescriptionEquipped;

	public Text[]		m_ammoInventoryItems;
	public string[]		m_ammoInventoryNames;

	[Header ( "Sounds" )]
	public AudioClip m_inventorySelectSound;
	public AudioClip m_inventoryCantScrollSound;
	public AudioClip m_defaultInventoryUseSound;
	public AudioClip m_defaultNoteUseSound;
	public AudioClip m_defaultNoteCloseSound;	
    public AudioClip m_useableInventoryOpenSound;
	public AudioClip m_noteInventoryOpenSound;
    public AudioClip m_useableInventoryCloseSound;
	public AudioClip m_noteInventoryCloseSound;
    public AudioClip m_mapOpenSound;
    public AudioClip m_mapCloseSound;

	[Header("Notes")]
	public Image[]		m_noteElement;
	public Image[]		m_noteSecondaryElement;
	public Image[] 		m_noteObjectiveElement;
	public Image		m_noteDarkBackground;

    [Header("Maps")]
	public Image		m_mainMapElement;
    public Image 		m_mapBackgroundElement;
	public Image		m_mapPlayerMarker;
	public Image 		m_mapAreaMarker;
    public Sprite       m_mapXSprite;
	public Text 		m_mapAreaMarkerText;
	public Image 		m_mapObjectiveMarker;
	public Text			m_mapObjectiveMarkerText;
	/// <summary>
	/// World-space half-range of the random offset in AddMapMarker. It is also the margin that
	/// keeps the offset point inside the main map anchors.
	/// </summary>
	public float		m_mapObjectiveMarkerRandomizeDistance = 10.0f;
	public Color		m_alexMarkerColor;
	public Color		m_walkersMarkerColor;
	public Color		m_friendlyMarkerColor;
	public Color		m_insertionMarkerColor;
	public Color		m_otherMarkerColor;
	[HideInInspector]
	public List<MapMarkerGUI> m_mapMarkerGUIs;
	[HideInInspector]
	public eMapQuadrants		m_currentMapHighlightQuadrant;

	/// <summary>
	/// Corner references for map placement. Screen positions are interpolated between the world
	/// positions of these two images, so moving either one rescales every marker.
	/// </summary>
	public Image		m_mapTopLeft;
	public Image		m_mapBottomRight;

	public Text			m_mapInformationalText;
	public Text[]		m_mapSubObjectiveTexts;
	public Image 		m_mapInformationalTextDark1;

    [Header("Search Trunks & Items")]
	public Text 		m_trunkSearchTextBox;
	public Text[]		m_trunkContentsTextBoxes;
	public Image[]		m_trunkContentsImages;
	public Text			m_trunkStringTextElement;
	public Text[]		m_trunkContentsSideHelpText;
	public Image[]		m_trunkContentsSideHelpButton;

    /// <summary>
    /// Stack of pickup lines. Index 0 is the newest; DisplayPickupText shifts older lines toward
    /// the end, and the last line falls off. ItemPickupTextVisible checks only index 0.
    /// </summary>
    public Text[]       m_itemPickupText;
    public Color        m_pickupTextColorDefault = Color.white;
    public Color        m_pickupTextColorMap = Color.green;
    public Color        m_pickupTextColorAction = Color.red;
    public float		m_itemPickupDisplayTime = 4.0f;
    /// <summary>
    /// These three flags record which kinds of pickup sit in the current stack. HandleTutorialText
    /// picks the quick-open prompt from them in the order note, map, item, and HideAllPickupText
    /// clears all three.
    /// </summary>
    private bool        m_itemPickupTextHasNote = false;
    private bool        m_itemPickupTextHasMap = false;
    private bool        m_itemPickupTextInventoryItem = false;
    public float		m_informationalTextDisplayTimeDefault = 6.0f;
    /// <summary>
    /// Seconds ShowTrunkText shows the searching text before HandleTrunkText draws the real
    /// contents.
    /// </summary>
    public float        m_delayToShowFullContents = 2.0f;

	[Header("Tutorial Text")]
	public Text 		m_tutorialText1;
	public Text 		m_tutorialText2;
	public Text 		m_tutorialText3;
	public Text 		m_tutorialText4;
	public Text 		m_tutorialText1Key;
	public Text 		m_tutorialText2Key;
	public Text 		m_tutorialText3Key;
	public Text 		m_tutorialText4Key;
	public Image 		m_tutorialText1Button;
	public Image 		m_tutorialText2Button;
	public Image 		m_tutorialText3Button;
	public Image 		m_tutorialText4Button;

	public Text 		m_tutorialTextInventory;
	public Text 		m_tutorialTextInventoryKey;
	public Image 		m_tutorialTextInventoryButton;

	public Text 		m_tutorialTextNotesText;
	public Text 		m_tutorialTextNotesKey;
	public Image 		m_tutorialTextNotesButton;

    public Text         m_tutorialTextSearchTrunkText;
	public Text 		m_tutorialTextSearchTrunkKey;
	public Image 		m_tutorialTextSearchTrunkButton;

	public Text 		m_tutorialTextQuickInventoryText;
	public Text 		m_tutorialTextQuickInventoryKey;
	public Image 		m_tutorialTextQuickInventoryButton;

	public Text 		m_informationalText;
	public Image 		m_informationalTextDark1;
	public Image 		m_informationalTextDark2;

    public Text         m_chapterTitle;
	public float		m_objectiveTextDisplDuration = 10.0f;
	public float		m_helpTextDisplayDuration = 5.0f;
	/// <summary>
	/// Clock time after which UpdateHelpTextPrompt drops mv_helpTextPrompt. SetHelpTextPrompt sets
	/// it to now plus m_helpTextDisplayDuration.
	/// </summary>
	private float 		mv_helpTextDisplayTime;

	[Header ( "HUD" )]
	public Image	m_healthFlash;
	public float	m_healthflashDuration = 0.1f;
	public float	m_healthFlashAlpha = 0.5f;
	public Slider	m_healthSlider;
	/// <summary>
	/// SetHealthBar compares this directly with its argument, so it must be in the same units as
	/// the value passed there.
	/// </summary>
	public float	m_healthLowPercentage = 33.0f;
	public Color	m_healthGoodColor = Color.green;
	public Color	m_healthLowColor = Color.red;
	public Image	m_healthSliderBackground;
	public Image	m_healthSliderBackgroundTip;

    /// <summary>
    /// Child image of m_ammoCount, found in DoHUDAwake. UpdateEquippedItemHUDVisibility gives it
    /// the equipped gun's sprite and colour.
    /// </summary>
    Image           m_ammoCountImage;
	public Text	    m_ammoCount;
	public int		m_ammoCountLowThreshold = 3;
	public Color	m_ammoGoodCountColor = Color.white;
	public Color	m_ammoCountLowColor = Color.red;

    Image           m_chloroformCountImage;
    public Text     m_chloroformCount;
    public Image    m_currentCostumeIcon;

    public Text     m_countdownTimer;
    /// <summary>
    /// Remembers that a countdown was requested, so ShowHUD can bring the timer back after
    /// HideAllHUD turned its object off.
    /// </summary>
    private bool    m_countdownTimerActive;

    public Image    m_aimReticleCursor;
    /// <summary>
    /// Seconds the aim reticle takes to glide to a new target after a lock change. The second value
    /// is used when m_tobiiManager.DoTobiiAiming() is true.
    /// </summary>
    public float    m_aimLockLerpTime = 0.2f;
    public float    m_aimLockLerpTimeTobii = 2.0f;
    public Color    m_aimLockColour;
    public Color    m_aimNoLockColour;
    /// <summary>
    /// Clock stamps of the last lock change in UpdateMouseCursor; -1 means unset, and stamping one
    /// resets the other. m_timeAimLocked is stamped when the shot does not reach an enemy core, and
    /// m_timeAimNotLocked when it does.
    /// </summary>
    private float   m_timeAimLocked = -1;
    private float   m_timeAimNotLocked = -1;

    public Image    m_nonAimCursor;

    [Header("Tobii HUD Fading Out")]
    public float    m_UIFadeOutTime = 0.3f;
    public float    m_UIFadeInTime = 0.1f;
    public float    m_UIFadeMinimumAlpha = 0.1f;

	/// <summary>
	/// The selections are indexes into the player's whole item or note list. The FirstDisplayed
	/// values are the list index drawn in the top row, so screen row i shows entry FirstDisplayed +
	/// i.
	/// </summary>
	private int			m_currentUseableSelection;
	private int			m_currentNoteSelection;
	private int 		m_currentUseableFirstDisplayed;
	private int			m_currentNoteFirstDisplayed;
	private eInvState	m_inventoryState = eInvState.Closed;
	/// <summary>
	/// -1 while no health flash runs; otherwise the clock time the flash began, read by
	/// UpdateHealthFlash.
	/// </summary>
	private float 		m_screenFlashStart = -1.0f;

    /// <summary>
    /// Pending tutorial help prompt. HandleTutorialText shows it only when no interaction prompt
    /// takes the slots, and discards it on any frame it could not be shown.
    /// </summary>
    private eHelpTextPrompt mv_helpTextPrompt = eHelpTextPrompt.None;
    [HideInInspector]
	public float		mv_lastDisplayedTutorialText = 0;

	/// <summary>
	/// Clock time at which the whole pickup stack hides. Each new line pushes this time out again.
	/// </summary>
	private float		m_pickupTextTimer = 0.0f;
    /// <summary>
    /// Priority of the subtitle on screen. SetAndShowSubtitle lets a new line replace it early only
    /// when the new priority number is equal or lower.
    /// </summary>
    private int			m_currentSubtitlePriority;
	private float		m_informationalTextTimer = 0.0f;
    private float       m_chapterTitleTimer = 0.0f;
	/// <summary>
	/// Set by HideAllHUD; cleared by ShowHUD and GameStartShowHUD. While it is set, Update hides
	/// HUD elements every frame and skips prompts and cursor handling.
	/// </summary>
	private bool		m_hideHUD;
	/// <summary>
	/// Last stick direction seen in the inventory: 1 up, -1 down, 0 centred. It makes a held stick
	/// scroll only once until it returns to centre.
	/// </summary>
	private int			m_inventoryJoystickUpDown = 0;

	private GameObject	m_player;
	private PlayerCore	m_playerCore;
    private PlayerInventory     m_playerInventory;
	private CentralManager  	m_centralManager;
    private PPStrings   m_strings;
	private PPClock			m_clock;
    private Camera      m_cameraMain;
    private CameraMovement      m_cameraMovement;
    private DebugCheats         m_debugCheats;
    private SavedSettings       m_savedSettings;
    private GameInput       m_gameInput;
    private DebugTextPrint  m_debugText;
    protected UIController  m_UIController;
    protected TobiiManager  m_tobiiManager;

	[HideInInspector]
	public float        mv_inventoryLastActive;
    private AudioSource m_hudAudioSource;

    private TutorialTextRemindersManager  m_tutorialTextManager;

    [Header("Button Sprites")]
    public Sprite   m_spriteLB360Button;
    public Sprite   m_spriteRB360Button;
    public Sprite   m_spriteLTrigger360Button;
    public Sprite   m_spriteRTrigger360Button;
    public Sprite   m_spriteA360Button;
    public Sprite   m_spriteX360Button;
    public Sprite   m_spriteY360Button;
    public Sprite   m_spriteB360Button;
    public Sprite   m_spriteLStick360Button;
    public Sprite   m_spriteRStick360Button;
    public Sprite   m_spriteBack360Button;
    public Sprite   m_spriteLBXB1Button;
    public Sprite   m_spriteRBXB1Button;
    public Sprite   m_spriteLTriggerXB1Button;
    public Sprite   m_spriteRTriggerXB1Button;
    public Sprite   m_spriteAXB1Button;
    public Sprite   m_spriteXXB1Button;
    public Sprite   m_spriteYXB1Button;
    public Sprite   m_spriteBXB1Button;
    public Sprite   m_spriteLStickXB1Button;
    public Sprite   m_spriteRStickXB1Button;
    public Sprite   m_spriteWindowsXB1Button;
    public Sprite   m_spriteLSwitchButton;
    public Sprite   m_spriteRSwitchButton;
    public Sprite   m_spriteLTriggerSwitchButton;
    public Sprite   m_spriteRTriggerSwitchButton;
    public Sprite   m_spriteASwitchButton;
    public Sprite   m_spriteXSwitchButton;
    public Sprite   m_spriteYSwitchButton;
    public Sprite   m_spriteBSwitchButton;
    public Sprite   m_spriteLStickSwitchButton;
    public Sprite   m_spriteRStickSwitchButton;
    public Sprite   m_spriteMinusSwitchButton;
    public Sprite   m_spriteLBPSButton;
    public Sprite   m_spriteRBPSButton;
    public Sprite   m_spriteLTriggerPSButton;
    public Sprite   m_spriteRTriggerPSButton;
    public Sprite   m_spriteXPSButton;
    public Sprite   m_spriteSquarePSButton;
    public Sprite   m_spriteTrianglePSButton;
    public Sprite   m_spriteCirclePSButton;
    public Sprite   m_spriteLStickPSButton;
    public Sprite   m_spriteRStickPSButton;
    public Sprite   m_spriteTouchpadPSButton;

	public Sprite 	m_spriteKeyboardSpace;
	public Sprite 	m_spriteKeyboardE;
	public Sprite 	m_spriteKeyboardF;
	public Sprite 	m_spriteKeyboardI;
	public Sprite 	m_spriteKeyboardM;
	public Sprite 	m_spriteKeyboardN;
	public Sprite 	m_spriteKeyboardR;
	public Sprite 	m_spriteKeyboardZ;
	public Sprite 	m_spriteKeyboardCtrl;
	public Sprite 	m_spriteKeyboardEsc;
	public Sprite 	m_spriteKeyboardShift;
	public Sprite 	m_spriteKeyboardLMB;
	public Sprite 	m_spriteKeyboardRMB;
	public Sprite 	m_spriteKeyboardUpDownArrows;
	public Sprite 	m_spriteKeyboard1;
	public Sprite 	m_spriteKeyboard2;
	public Sprite 	m_spriteKeyboard3;
	public Sprite 	m_spriteKeyboard4;

    public float    m_subtitleDurationMin = 4.0f;
    public float    m_subtitleDurationExtraMultiplier = 0.2f;
    /// <summary>
    /// Length above which DisplaySubtitle splits a line. GetMaxSubtitleCharacters uses the second
    /// value when m_strings reports that the current language has no spaces.
    /// </summary>
    public int      m_maxSubtitleCharacters = 290;
    public int      m_maxSubtitleCharactersAsian = 90;
    /// <summary>
    /// Clip length and total character count of the queued pieces. ShowNextSubtitleFromTags gives
    /// each piece the share of the clip length that matches its share of the characters.
    /// </summary>
    private float   m_subtitleCurrentClipLength = 0;
    private float   m_totalSubtitleStringLength = 0;
    /// <summary>
    /// Queue of subtitle pieces still to show, with index 0 next. Update and CheckShowSubtitle pop
    /// it when the current piece's timer runs out.
    /// </summary>
    private List<string>  m_subtitleList = null;
    /// <summary>
    /// Compared with each char of a subtitle; GetSubtitleLength and SplitSubtitle count its
    /// occurrences as line breaks when the language reports line breaks.
    /// </summary>
    private static int    m_lineBreakInt = 32; // This is a space!
    /// <summary>
    /// Lines per subtitle screen. GetSubtitleLength divides the character limit by it, and
    /// SplitSubtitle cuts after this many break characters.
    /// </summary>
    public int      m_numSubtitleLines = 4;

    /// <summary>
    /// Logical state of the conversation portrait, kept apart from its object's active flag.
    /// HideConversationHead can then hide the portrait for a while and ShowHUD can restore it.
    /// </summary>
    private bool m_conversationHeadActive = false;
    public Image    m_conversationHead;
    public Text     m_subtitleText;
    public Image    m_subtitleDarkenBackground;

    public Text     m_subtitleNotes;
    public Image    m_subtitleNotesDarkBackground;
    /// <summary>
    /// Clock time at which the current subtitle or piece expires.
    /// </summary>
    private float   m_subtitleTimer;
    /// <summary>
    /// GetKeyboardSprite compares the binding text from m_gameInput with these names to choose key
    /// art; any other binding name gets no sprite.
    /// </summary>
    private static string  m_spaceString = "Space";
    private static string  m_shiftString = "Left Shift";
    private static string  m_ctrlString = "Left Control";
    private static string  m_fString = "F";
    private static string  m_iString = "I";
    private static string  m_mString = "M";
    private static string  m_nString = "N";
    private static string  m_eString = "E";
    private static string  m_rString = "R";
    private static string  m_zString = "Z";

    /// <summary>
    /// Parallel arrays built by InitHUDItemLists: the images to fade (and, for the right panel,
    /// texts) plus a visible flag per slot. Fading skips slots whose flag is false.
    /// </summary>
    private Image[] m_lowerLeftHUDImages;
    private bool[]  m_lowerLeftHUDItemVisible;
    private Image[] m_lowerRightHUDImages;
    private Text[]  m_lowerRightHUDTexts;
    private bool[]  m_lowerRightHUDItemVisible;
    /// <summary>
    /// Fade start times for each panel, -1 when idle. Only one direction advances per frame,
    /// because UpdateHUDFading checks fade-out first.
    /// </summary>
    private float   m_lowerLeftUIStartFadeOutTime = -1;
    private float   m_lowerLeftUIStartFadeInTime = -1;
    /// <summary>
    /// Stays true until a fade-out completes and becomes true again once a fade-in completes. The
    /// StartFade methods read it, so a fade-in cannot start while the panel still counts as faded
    /// in, including during a fade-out.
    /// </summary>
    private bool    m_lowerLeftFadedIn = true;
    private float   m_lowerRightUIStartFadeOutTime = -1;
    private float   m_lowerRightUIStartFadeInTime = -1;
    private bool    m_lowerRightFadedIn = true;

    /// <summary>
    /// True when the current note was opened through ShowLevelStartNote. Closing such a note leaves
    /// the HUD closed instead of returning to the note list.
    /// </summary>
    private bool    m_noteForced = false;

    /// <summary>
    /// Mouse position from the previous frame, or from when a menu opened, so UpdateMouseCursor
    /// reacts only to real movement.
    /// </summary>
    private Vector2 m_previousMousePosition;

    private Image m_healthSliderFillRectImage = null;
    private Image m_healthSliderHandleRectImage = null;

    /// <summary>
    /// Guards DoHUDAwake so setup runs once, whether Awake or an early SetHealthBar call comes
    /// first.
    /// </summary>
    private bool m_setupHappened;

    /// <summary>
    /// Trunk contents waiting to be drawn after the searching delay.
    /// m_currentTrunkShowFullContentsTime is -1 once the contents are shown or the panel is closed,
    /// and IsFullTrunkTextVisible relies on that.
    /// </summary>
    private List<InventoryObjectSlot>   m_currentTrunkContents;
    private string                      m_currentTrunkContentsText;
    private float                       m_currentTrunkShowFullContentsTime = -1;

	private void Awake ()
	{
        DoHUDAwake();
	}

    /// <summary>
    /// One-time setup: finds scene objects by tag, builds the inventory rows and fade lists, and
    /// hides every optional panel. The order matters because several hide calls read arrays built
    /// earlier in this method.
    /// </summary>
    private void DoHUDAwake()
    {
        if (!m_setupHappened)
        {
            // Set before the work, so later calls from Awake or SetHealthBar skip it.
            m_setupHappened = true;
            m_subtitleCurrentClipLength = 0;
            m_totalSubtitleStringLength = 0;
            m_subtitleList = new List<string>();

            for (int i = 0; i < m_groupersShowOnAwake.Length; i++)
            {
                m_groupersShowOnAwake[i].SetActive(true);
            }

            // Lookups by tag. The Player and CentralSystems objects must exist when this runs,
            // since their components are read at once.
            m_player = GameObject.FindGameObjectWithTag("Player");
            m_playerCore = m_player.GetComponent<PlayerCore>();

            GameObject centralGO = GameObject.FindGameObjectWithTag("CentralSystems");
            m_centralManager = centralGO.GetComponent<CentralManager>();
            m_strings = centralGO.GetComponent<PPStrings>();
            m_clock = centralGO.GetComponent<PPClock>();
            m_cameraMain = Camera.main;
            m_cameraMovement = m_cameraMain.gameObject.GetComponent<CameraMovement>();
            m_tutorialTextManager = TutorialTextRemindersManager.GetTutorialTextReminderManager();

            GameObject UISystem = GameObject.FindGameObjectWithTag("UISystem");
            // The UI system is optional. Without it m_UIController stays null, and Update and
            // HandleTutorialText test for that before using it.
            if (UISystem != null)
            {
                m_UIController = UISystem.GetComponentInChildren<UIController>();
            }

            m_playerInventory = m_player.GetComponent<PlayerInventory>();
            m_tobiiManager = m_centralManager.GetComponent<TobiiManager>();
            

            // The rows must exist before HideInventoryMenu below loops over them.
            InitializeUseableInventory();
            InitializeEquippedInventory();
            m_hudAudioSource = GetComponent<AudioSource>();

            m_noUseableElement.gameObject.SetActive(false);
            m_inventoryUpElement.gameObject.SetActive(false);
            m_inventoryDownElement.gameObject.SetActive(false);

            // Created before HideMap, which loops over it.
            m_mapMarkerGUIs = new List<MapMarkerGUI>();

            HideNotes();
            HideMap();

            m_noteDarkBackground.gameObject.SetActive(false);
            m_trunkSearchTextBox.gameObject.SetActive(false);

            HideAllTutorialText();
            HideAllPickupText();

            HideInventoryMenu();
            HideConversationHead();

            m_countdownTimer.gameObject.SetActive(false);

            m_gameInput = GameInput.GetGameInput();
            m_debugText = GetComponent<DebugTextPrint>();

            // These child images are found before InitHUDItemLists, which stores them in the fade
            // arrays.
            m_healthSliderFillRectImage = m_healthSlider.fillRect.GetComponentInChildren<Image>();
            m_healthSliderHandleRectImage = m_healthSlider.handleRect.GetComponentInChildren<Image>();
            m_chloroformCountImage = m_chloroformCount.GetComponentInChildren<Image>();
            m_ammoCountImage = m_ammoCount.GetComponentInChildren<Image>();

            InitHUDItemLists();
        }
    }

    public void DebugPrint(string toPrint, float duration = 0.0f)
    {
        m_debugText.PrintDebugText(toPrint, duration);
    }

    /// <summary>
    /// These components live on the GameController object and are fetched in Start. m_debugCheats
    /// and m_savedSettings are therefore null until Start runs, and Update and most display calls
    /// read them.
    /// </summary>
    private void Start()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = gameController.GetComponent<DebugCheats>();
        m_savedSettings = gameController.GetComponent<SavedSettings>();
    }

    public bool ConversationHeadActive()
    {
        return m_conversationHeadActive;
    }

    /// <summary>
    /// Hides the portrait but keeps m_conversationHeadActive, so ShowHUD brings it back.
    /// CloseConversationHead clears the flag as well.
    /// </summary>
    public void HideConversationHead()
    {
        m_conversationHead.gameObject.SetActive(false);
    }

    public void CloseConversationHead()
    {
        m_conversationHeadActive = false;
        m_conversationHead.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null sprite keeps the portrait set last, which is how ShowHUD re-shows it.
    /// </summary>
    public void ShowConversationHead(Sprite headSpriteToUse = null)
    {
        m_conversationHeadActive = true;
        if (headSpriteToUse != null)
        {
            m_conversationHead.sprite = headSpriteToUse;
        }
        
        m_conversationHead.gameObject.SetActive(true);
    }

	private void HideAllTutorialText()
	{
		HideMainTutorialText();
		HideNotesTutorialText();
        HideQuickInventoryHelpText();
        HideSearchTrunkHelpText();
	}

    private void HideMainTutorialText()
    {
        m_tutorialText1.gameObject.SetActive(false);
        m_tutorialText1Key.gameObject.SetActive(false);
        m_tutorialText1Button.gameObject.SetActive(false);
        m_tutorialText2.gameObject.SetActive(false);
        m_tutorialText2Key.gameObject.SetActive(false);
        m_tutorialText2Button.gameObject.SetActive(false);
        m_tutorialText3.gameObject.SetActive(false);
        m_tutorialText3Key.gameObject.SetActive(false);
        m_tutorialText3Button.gameObject.SetActive(false);
        m_tutorialText4.gameObject.SetActive(false);
        m_tutorialText4Key.gameObject.SetActive(false);
        m_tutorialText4Button.gameObject.SetActive(false);
        m_tutorialTextInventory.gameObject.SetActive(false);
        m_tutorialTextInventoryKey.gameObject.SetActive(false);
        m_tutorialTextInventoryButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Also hides the note subtitle text and its background, so every path that hides the note
    /// prompts clears note subtitles too.
    /// </summary>
    private void HideNotesTutorialText()
    {
        m_tutorialTextNotesText.gameObject.SetActive(false);
        m_tutorialTextNotesKey.gameObject.SetActive(false);
        m_tutorialTextNotesButton.gameObject.SetActive(false);

        m_subtitleNotes.gameObject.SetActive(false);
        m_subtitleNotesDarkBackground.gameObject.SetActive(false);
    }

    private void HideSearchTrunkHelpText()
    {
        m_tutorialTextSearchTrunkText.gameObject.SetActive(false);
        m_tutorialTextSearchTrunkKey.gameObject.SetActive(false);
        m_tutorialTextSearchTrunkButton.gameObject.SetActive(false);
    }

    private void HideQuickInventoryHelpText()
    {
        m_tutorialTextQuickInventoryText.gameObject.SetActive(false);
        m_tutorialTextQuickInventoryKey.gameObject.SetActive(false);
        m_tutorialTextQuickInventoryButton.gameObject.SetActive(false);
    }

    public bool InventoryIsActive()
	{
		return (m_inventoryState != eInvState.Closed);
	}
	
	/// <summary>
	/// Looks up the object tagged HUD on each call and returns its HUDManager component.
	/// </summary>
	public static HUDManager GetHudManager()
	{
		GameObject hudCanvasObj = GameObject.FindGameObjectWithTag("HUD");
		if ( hudCanvasObj == null )
		{
			Debug.Log ( "HUD Canvas Object missing!" );
		}
		
		HUDManager hudM = hudCanvasObj.GetComponent<HUDManager>();
		if ( hudM == null )
		{
			Debug.Log ( "HUD Canvas Object missing manager!" );
		}
		
		return hudM;
	}

	/// <summary>
	/// Index into mv_currentNotes used by the next ShowNote. It must be valid for that list when
	/// ShowNote runs.
	/// </summary>
	public void SetNoteSelection(int selectThis)
	{
		m_currentNoteSelection = selectThis;
	}

	/// <summary>
	/// Hides every note page, secondary page and objective overlay without changing
	/// m_inventoryState. In note view it unpauses through UnpauseAllInventoryView, which also drops
	/// the dark background; otherwise only the background is hidden. The close sound plays only if
	/// a main page was actually visible.
	/// </summary>
	public void HideNotes()
	{
        if (m_inventoryState == eInvState.NoteView)
        {
            UnpauseAllInventoryView();
        }
		else
        {
		    m_noteDarkBackground.gameObject.SetActive(false);
        }

		bool didIt = false;

		for ( int i = 0; i < m_noteElement.Length; i++ )
		{
			if ( m_noteElement[i].gameObject.activeSelf )
			{
				didIt = true;
			}

			m_noteElement[i].gameObject.SetActive(false);
		}

		for ( int i = 0; i < m_noteSecondaryElement.Length; i++ )
		{
			m_noteSecondaryElement[i].gameObject.SetActive(false);
		}

		for ( int i = 0; i < m_noteObjectiveElement.Length; i++ )
		{
			if ( m_noteObjectiveElement[i] != null )
			{
				m_noteObjectiveElement[i].gameObject.SetActive(false);
			}
		}

		if ( didIt )
		{
			PlayHUDNoteCloseSound();
		}
	}

	/// <summary>
	/// Advances the saved level-start note index with wrap-around, saves it and opens that note as
	/// forced. Example with three level-start notes: a last-shown index of 2 becomes 3, which is
	/// not below 3, so it wraps to 0.
	/// </summary>
	public void ShowLevelStartNote()
	{
		m_savedSettings.m_lastLevelStartNoteShown++;
		FindableCoreManager fcm = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<FindableCoreManager>();
		if ( m_savedSettings.m_lastLevelStartNoteShown >= fcm.m_numLevelStartNotes )
		{
			m_savedSettings.m_lastLevelStartNoteShown = 0;
		}

		m_savedSettings.SaveSettings ();

		// The saved index is used directly as the position in mv_currentNotes.
		m_currentNoteSelection = m_savedSettings.m_lastLevelStartNoteShown;
		ShowNote( true );
	}


	/// <summary>
	/// Opens the selected note full screen. It closes the note list and switches to NoteView, then
	/// shows the page chosen by the pickup's m_whichNote, an optional secondary page, one objective
	/// overlay, optional subtitle text and narration, and finally pauses the world. forceLevelStart
	/// goes into m_noteForced, which decides where closing the note returns to.
	/// </summary>
	public void ShowNote(bool forceLevelStart = false )
	{
		// Closing first unpauses and resets the state; PauseForAllInventoryView at the end pauses
		// again.
		CloseNoteMenu();

		m_inventoryState = eInvState.NoteView;

		// Clears any pending use press, so the note-view handling in Update does not read it
		// again.
		m_gameInput.m_actionSet.inventoryUse.ClearInputState ();

		NotePickup notePickup = (NotePickup)m_playerInventory.mv_currentNotes[m_currentNoteSelection].m_object;

		int currentNoteIndex = notePickup.m_whichNote;
		
		m_noteElement[currentNoteIndex].gameObject.SetActive(true);
		// -1 means the pickup has no secondary page.
		if ( notePickup.m_whichSecondaryNoteElement != -1 )
		{
			m_noteSecondaryElement[notePickup.m_whichSecondaryNoteElement].gameObject.SetActive(true);
		}

		if ( notePickup.m_showStartObjective )
		{
			// Shows only the first objective overlay whose sub-objective the player holds. A null
			// entry for a held sub-objective is passed over without ending the search.
			for ( int i = 0; i < m_noteObjectiveElement.Length; i++ )
			{
				if ( m_playerInventory.mv_subObjectives.Contains((eSubObjectives)i) )
				{
					if ( m_noteObjectiveElement[i] != null )
					{
						m_noteObjectiveElement[i].gameObject.SetActive(true);
						break;
					}
				}
			}
		}

		PlayHUDNoteUseSound();

		m_noteForced = forceLevelStart;

        // Note subtitles show if either the debug cheat or m_strings asks for them. The text is
        // looked up by the page sprite's name.
        if (m_debugCheats.m_displayNoteSubtitles || m_strings.DisplayNoteSubtitles())
        {
            m_subtitleNotes.gameObject.SetActive(true);
            Debug.Log("Looking for string for note " + m_noteElement[currentNoteIndex].sprite.name);
            m_subtitleNotes.text = m_strings.GetString(m_noteElement[currentNoteIndex].sprite.name);

            // The background is shown and resized only for non-empty text. 10 units of padding are
            // added, and the anchor moves so the edge at anchoredPosition minus half the old
            // height stays fixed.
            if (m_subtitleNotes.text.Length > 0)
            {
                m_subtitleNotesDarkBackground.gameObject.SetActive(true);
                float preferredHeight = m_subtitleNotes.preferredHeight + 10.0f;
                AdjustRectTransformToPreferreHeight(m_subtitleNotesDarkBackground.rectTransform, preferredHeight, true);
            }
        }

		if ( notePickup.m_narrationClip != null )
		{
			m_centralManager.PlayNarrationVoice( notePickup.m_narrationClip );
		}

		PauseForAllInventoryView();
	}

    /// <summary>
    /// Sets a RectTransform's height to desiredHeight and keeps its width. With moveAnchor it also
    /// shifts the anchored position so one edge stays where it was.
    /// </summary>
    private void AdjustRectTransformToPreferreHeight(RectTransform rectTrans, float desiredHeight, bool moveAnchor)
    {
        //The anchor is centered so the anchored position is in the center of the text box, all calculations from current values relate to the center
        //subtract out half of previous height to get the base... 
        //  Add in half of desired height to adjust top half.
        //eg.  17 + 30/2 - 5/2: 17 + 15 - 2.5 = 29.5
        if (moveAnchor)
        {
            float upperLocation = rectTrans.anchoredPosition.y - rectTrans.sizeDelta.y / 2;
            Vector2 movedAnchor = rectTrans.anchoredPosition;
            movedAnchor.y = upperLocation + desiredHeight/2;
            rectTrans.anchoredPosition = movedAnchor;
        }
        
        //Set the new size...
        rectTrans.sizeDelta = new Vector2(rectTrans.sizeDelta.x, desiredHeight);
    }

    /// <summary>
    /// Looks the tag up through I2 Localization. When addName is set and the tag contains one of
    /// the two NPC markers tested below, the NPC's display name and a colon are put in front. The
    /// non-breaking space stops a line break between the name and the text.
    /// </summary>
    private string GetLocalizedString(string tag, bool addName)
    {
        string subtitle = I2.Loc.ScriptLocalization.Get(tag);
        if (addName)
        {
            string alexOrWalker = string.Empty;
            if (tag.Contains("_Isaac") && !tag.Contains("_IsaacDea"))
            {
                alexOrWalker = m_strings.GetNPCNameString(NPCName.Isaac);
            }
            else if (tag.Contains("_Rebecca") && !tag.Contains("_RebeeccaDea"))
            {
                alexOrWalker = m_strings.GetNPCNameString(NPCName.Rebecca);
            }

            if (alexOrWalker != string.Empty)
            {
                subtitle = alexOrWalker + ":\u00A0" + subtitle;
            }
        }

        return subtitle;
    }

    /// <summary>
    /// Returns the length used to decide whether a subtitle is split. For languages that m_strings
    /// says use line breaks, the real length is replaced by an estimate built from the count of
    /// break characters.
    /// </summary>
    public int GetSubtitleLength(string subtitle)
    {
        int subStringLength = subtitle.Length;
        if (m_strings.CurrentLangugatesHasLineBreaks())
        {
            int numBreaks = 0;
            for (int d = 0; d < subtitle.Length; d++)
            {
                char b = subtitle[d];
                Debug.Log("This char is -- " + b);
                if (subtitle[d] == m_lineBreakInt)
                {
                    numBreaks++;
                }
            }

            // (breaks + 1) lines, each worth the limit divided by the line count, in integer
            // arithmetic. Example with a limit of 90 and 4 lines: 5 breaks give 6 * 90 / 4 = 135,
            // above 90, so DisplaySubtitle splits; 3 breaks give exactly 90, which does not.
            subStringLength = (numBreaks + 1) * GetMaxSubtitleCharacters() / m_numSubtitleLines;
        }

        return subStringLength;
    }

    /// <summary>
    /// Entry point for voice subtitles; nothing happens when subtitles are off or disallowed by the
    /// cheat. Explicit tags are localized and queued as given. Otherwise the clip's own name is the
    /// localization tag: a long result is split in two and queued, and a short one shows at once.
    /// </summary>
    public void DisplaySubtitle(AudioClip clipToPlay, int subtitlePriority, string[] subtitleTags = null)
	{
        if (!m_debugCheats.m_dontAllowSubtitles && m_savedSettings.m_subtitlesOn)
        {
            if (subtitleTags != null && subtitleTags.Length > 0) //Set manually
            {
                DisplaySubtitleTags(clipToPlay, subtitleTags, subtitlePriority);
            }
            else
            {
                // Priority 5 requests the speaker-name prefix, and every queued piece is shown at
                // priority 5.
                string subtitle = GetLocalizedString(clipToPlay.name, subtitlePriority == 5);

                m_totalSubtitleStringLength = 0;
                m_subtitleList.Clear();

                if (subtitle != string.Empty)
                {
                    // Example: a 5 s clip gives max(5 * 1.2, 4) = 6 s, and a 2 s clip gives
                    // max(2.4, 4) = 4 s. Only the unsplit path uses this duration.
                    float duration = Mathf.Max(clipToPlay.length * (1.0f + m_subtitleDurationExtraMultiplier), m_subtitleDurationMin);

                    // Split pieces are timed by their share of the raw clip length, not by the
                    // padded duration above.
                    if (GetSubtitleLength(subtitle) > GetMaxSubtitleCharacters())
                    {
                        SplitSubtitle(subtitle, ref m_subtitleList);

                        m_totalSubtitleStringLength = subtitle.Length;
                        m_subtitleCurrentClipLength = clipToPlay.length;

                        ShowNextSubtitleFromTags();
                    }
                    else
                    {
                        SetAndShowSubtitle(subtitle, duration, subtitlePriority);
                    }
                }
                else
                {
                    Debug.LogWarning("Did not get a subtitle for " + clipToPlay.name);
                }
            }
        }
	}

    private int GetMaxSubtitleCharacters()
    {
        int numSubtitleMaxToUse = m_maxSubtitleCharacters;
        if (!m_strings.CurrentLangugatesHasSpaces())
        {
            numSubtitleMaxToUse = m_maxSubtitleCharactersAsian;
        }

        return numSubtitleMaxToUse;
    }
    
    /// <summary>
    /// Cuts the subtitle into exactly two pieces and appends them to the list. Spaced languages cut
    /// at the first space at or after the limit, so the space starts the second piece. Line-break
    /// languages cut just after the m_numSubtitleLines-th break character, and other languages cut
    /// at the fixed limit.
    /// </summary>
    private void SplitSubtitle(string originalSubtitle, ref List<string> splitSubtitle)
    {
        int numSubtitleMaxToUse = GetMaxSubtitleCharacters();
        if (m_strings.CurrentLangugatesHasSpaces())
        {
            // The loop body is empty; the loop only advances the index. Example: with a limit of
            // 290 and the first later space at index 293, the first piece has 293 characters. With
            // no later space the index reaches the end and the second piece is empty.
            for (string space = " "; numSubtitleMaxToUse < originalSubtitle.Length && originalSubtitle[numSubtitleMaxToUse] != space[0]; numSubtitleMaxToUse++)
            {}
        }
        else if (m_strings.CurrentLangugatesHasLineBreaks())
        {
            // Counts from the start of the string; numSubtitleMaxToUse ends one past the last
            // counted break.
            numSubtitleMaxToUse = 0;
            int numLines = 0;
            while (numLines < m_numSubtitleLines)
            {
                if (originalSubtitle[numSubtitleMaxToUse] == m_lineBreakInt)
                {
                    numLines++;
                }

                numSubtitleMaxToUse++;
            }
        }

        splitSubtitle.Add(originalSubtitle.Substring(0, numSubtitleMaxToUse));
        splitSubtitle.Add(originalSubtitle.Substring(numSubtitleMaxToUse));
    }

    /// <summary>
    /// Localizes each tag in order into the queue and sums their lengths, so each piece's time
    /// share is its length over the total. The first piece shows at once.
    /// </summary>
    private void DisplaySubtitleTags(AudioClip clipToPlay, string[] subtitleTags, int subtitlePriority)
    {
        m_totalSubtitleStringLength = 0;
        m_subtitleList.Clear();

        for (int i = 0; i < subtitleTags.Length; i++)
        {
            string thisSubtitle = GetLocalizedString(subtitleTags[i], subtitlePriority == 5);
            m_subtitleList.Add(thisSubtitle);

            m_totalSubtitleStringLength += m_subtitleList[m_subtitleList.Count-1].Length;
        }

        m_subtitleCurrentClipLength = clipToPlay.length;
        ShowNextSubtitleFromTags();
    }
 

    /// <summary>
    /// Pops the next queued piece and shows it at priority 5 for its share of
    /// m_subtitleCurrentClipLength. Returns false on an empty queue, so callers hide the subtitle
    /// instead. Example: pieces of 200 and 100 characters from a 9 s clip get 6 s and 3 s; the
    /// division is floating point because the total is a float field.
    /// </summary>
    private bool  ShowNextSubtitleFromTags()
    {
        bool gotOneToShow = false;

        if (m_subtitleList.Count > 0)
        {
            float percentage = (m_subtitleList[0].Length / (m_totalSubtitleStringLength));
            float duration = m_subtitleCurrentClipLength * percentage;
            SetAndShowSubtitle(m_subtitleList[0], duration, 5);
            m_subtitleList.RemoveAt(0);

            gotOneToShow = true;
        }

        return gotOneToShow;
    }

	/// <summary>
	/// All HUD sounds share one AudioSource, so starting a new sound cuts off whichever one is
	/// playing.
	/// </summary>
	private void PlayHUDSound(AudioClip soundToPlay)
	{
		m_hudAudioSource.clip = soundToPlay;
		m_hudAudioSource.Play();
	}

	private void PlayHUDSoundInventorySelect()
	{
		PlayHUDSound(m_inventorySelectSound);
	}

	private void PlayHUDSoundInventoryCantScroll()
	{
		PlayHUDSound(m_inventoryCantScrollSound);
	}

    public void PlayHUDFailureSound()
    {
        PlayHUDSound(m_defaultInventoryUseSound);
    }

	private void PlayHUDSoundUseableInventoryOpen()
	{
		PlayHUDSound(m_useableInventoryOpenSound);
	}

	private void PlayHUDSoundNoteInventoryOpen()
	{
		PlayHUDSound(m_noteInventoryOpenSound);
	}

	private void PlayHUDSoundUseableInventoryClose()
	{
		PlayHUDSound(m_useableInventoryCloseSound);
	}

	private void PlayHUDSoundNoteInventoryClose()
	{
		PlayHUDSound(m_noteInventoryCloseSound);
	}

    private void PlayHUDSoundMapOpen()
    {
        PlayHUDSound(m_mapOpenSound);
    }

    private void PlayHUDSoundMapClose()
    {
        PlayHUDSound(m_mapCloseSound);
    }

	/// <summary>
	/// Falls back to m_defaultInventoryUseSound when no clip is given.
	/// </summary>
	private void PlayHUDSoundUseInventory(AudioClip clipToPlay = null)
	{
		AudioClip currentClip;
		if ( clipToPlay != null )
		{
			currentClip = clipToPlay;
		}
		else
		{
			currentClip = m_defaultInventoryUseSound;
		}
		
		PlayHUDSound(currentClip);
	}

	private void PlayHUDNoteUseSound()
	{
		PlayHUDSound(m_defaultNoteUseSound);
	}

	private void PlayHUDNoteCloseSound()
	{
		PlayHUDSound(m_defaultNoteCloseSound);
	}

    /// <summary>
    /// Copies each row's text and active state from the row above, working from the end so no row
    /// is overwritten before it is copied. Colour is not copied, and row 0 keeps its content until
    /// the caller replaces it. Example with rows A, B, C: after the shift they read A, A, B.
    /// </summary>
    public void ShiftPickupTextDown()
    {
        for (int i = m_itemPickupText.Length-1; i > 0; i--)
        {
            m_itemPickupText[i].gameObject.SetActive(m_itemPickupText[i-1].gameObject.activeSelf);
            m_itemPickupText[i].text = m_itemPickupText[i - 1].text;
        }
    }

    /// <summary>
    /// Announces the costume removal in the action colour, then refreshes the lower-right panel,
    /// which hides the costume icon when none is equipped.
    /// </summary>
    public void CostumeOffText()
    {
        DisplayPickupText(m_strings.COSTUMEREMOVED, m_pickupTextColorAction);
        UpdateEquippedItemHUDVisibility();
    }

    /// <summary>
    /// Pushes a new line onto the top of the stack and restarts the shared expiry, so all lines
    /// vanish together m_itemPickupDisplayTime seconds after the newest one.
    /// </summary>
    private void DisplayPickupText(string stringToPrint, Color colorToUse)
    {
        ShiftPickupTextDown();

        Text pickupTextToUse = m_itemPickupText[0];
        pickupTextToUse.text = stringToPrint;
        pickupTextToUse.color = colorToUse;
        pickupTextToUse.gameObject.SetActive(true);

        m_pickupTextTimer = m_clock.time + m_itemPickupDisplayTime;
    }

    /// <summary>
    /// Builds "name use-text", with the generic USED string as fallback. Items used on pickup go to
    /// the pickup stack unless the object forces an announcement; everything else goes to the
    /// informational text with its default duration.
    /// </summary>
    public void ShowInventoryUseText(InventoryObject pickedUpObject, bool usedOnPickup)
    {
        string itemTypeString = m_strings.GetInventoryObjectUseString(pickedUpObject.m_useTextEnum);
        if (itemTypeString == string.Empty)
        {
            itemTypeString = m_strings.USED;
        }

        itemTypeString = m_strings.GetInventoryObjectNameString(pickedUpObject.m_objectNameEnum) + " " + itemTypeString;

        if (usedOnPickup && !pickedUpObject.m_alwaysForceAnnouncementText)
        {
            DisplayPickupText(itemTypeString, m_pickupTextColorDefault);
        }
        else
        {
            DisplayInformationalText(itemTypeString);
        }
    }

    /// <summary>
    /// Adds a pickup line unless the HUD is hidden or debug-disabled. The object's own pickup text
    /// falls back to ADDEDTOINVENTORY, and every type except maps gets the object's name in front.
    /// Maps use the map colour. The type also sets the flag HandleTutorialText reads to offer the
    /// matching quick-open prompt.
    /// </summary>
    public void ShowPickupText(InventoryObject pickedUpObject, eInvObjectType pickupType)
	{
		if ( m_debugCheats.m_debugDisableHUD || m_hideHUD )
		{
			return;
		}

        string itemTypeString = pickedUpObject.m_pickupText;
        if (itemTypeString == string.Empty)
        {
            itemTypeString = m_strings.ADDEDTOINVENTORY;
        }

        if (pickupType != eInvObjectType.Map)
        {
            itemTypeString = pickedUpObject.GetPickupText(m_strings) + " " + itemTypeString;
        }

        Color colorToUse = m_pickupTextColorDefault;

        if (pickupType == eInvObjectType.Note)
        {
            m_itemPickupTextHasNote = true;
        }
        else if (pickupType == eInvObjectType.Map)
        {
            m_itemPickupTextHasMap = true;
            colorToUse = m_pickupTextColorMap;
        }
        else
        {
            m_itemPickupTextInventoryItem = true;
        }

        DisplayPickupText(itemTypeString, colorToUse);
    }

    /// <summary>
    /// Looks only at the newest row, which is active whenever any line is.
    /// </summary>
    public bool ItemPickupTextVisible()
    {
        return m_itemPickupText[0].gameObject.activeSelf;
    }

    /// <summary>
    /// Routes scripted text to the informational line unless the HUD is off. Tutorial text is also
    /// dropped in demo mode.
    /// </summary>
    public void DisplayScriptText(string textToDisplay, float textDisplayDuration, bool isTutorialText)
    {
        if (!m_debugCheats.m_debugDisableHUD && !m_hideHUD)
        {
            if (!isTutorialText || !m_debugCheats.m_debugDemoMode)
            {
                DisplayInformationalText(textToDisplay, textDisplayDuration);
            }
        }
    }

    public void DisplayObjectiveText(string textToDisplay)
    {
        DisplayScriptText(textToDisplay, m_objectiveTextDisplDuration, false);
    }

    /// <summary>
    /// The title always uses the default informational duration. While a view is active the title
    /// stays hidden but its timer keeps running, so UnpauseAllInventoryView or ShowHUD still show
    /// it if time remains.
    /// </summary>
    public void DisplayChapterTitle(string textToDisplay)
    {
        float durationDesired = m_informationalTextDisplayTimeDefault;
        m_chapterTitle.text = textToDisplay;
        m_chapterTitleTimer = m_clock.time + durationDesired;
        ShowChapterTitle();
    }

    public bool CurrentlyShowingChapterTitle()
    {
        // True while the title's timer runs, whether or not its object is visible.
        return (m_chapterTitleTimer - m_clock.time > 0);
    }

	/// <summary>
	/// A duration of exactly 0 selects m_informationalTextDisplayTimeDefault. The text and timer
	/// are stored even when ShowInformationalText declines to show them because a view is open.
	/// </summary>
	public void DisplayInformationalText(string textToDisplay, float requestedTextDisplayDuration = 0.0f )
	{
        float durationDesired = requestedTextDisplayDuration;
        if (durationDesired == 0.0f)
        {
            durationDesired = m_informationalTextDisplayTimeDefault;
        }
        
		m_informationalText.text = textToDisplay;
		m_informationalTextTimer = m_clock.time + durationDesired;
        ShowInformationalText();
	}

    public void ShowChapterTitle()
    {
        if (!InventoryIsActive())
        {
            m_chapterTitle.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Only the first dark background is turned on here; HideInformationalText turns off both.
	/// </summary>
	public void ShowInformationalText()
	{
        if (!InventoryIsActive())
        {
		    m_informationalText.gameObject.SetActive(true);
            m_informationalTextDark1.gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Fills one sub-objective text per entry of mv_subObjectives, in list order. Texts beyond that
	/// count keep whatever state HideMapObjectiveText left them in.
	/// </summary>
	public void ShowMapObjectiveText()
	{
		if ( m_playerInventory.mv_currentMainObjective != eMainObjectives.none )
		{
			m_mapInformationalText.text = m_strings.GetMainObjectiveString(m_playerInventory.mv_currentMainObjective);
			m_mapInformationalText.gameObject.SetActive(true);
			m_mapInformationalTextDark1.gameObject.SetActive(true);

			for ( int i = 0; i < m_playerInventory.mv_subObjectives.Count; i++ )
			{
				m_mapSubObjectiveTexts[i].text = m_strings.GetSubObjectiveString(m_playerInventory.mv_subObjectives[i]);
				m_mapSubObjectiveTexts[i].gameObject.SetActive(true);
			}
		}
		else
		{
			HideMapObjectiveText();
		}
	}

	public void HideMapObjectiveText()
	{
		m_mapInformationalText.gameObject.SetActive(false);
		m_mapInformationalTextDark1.gameObject.SetActive(false);

		for ( int i = 0; i < m_mapSubObjectiveTexts.Length; i++ )
		{
			m_mapSubObjectiveTexts[i].gameObject.SetActive(false);
		}
	}

	public bool InformationalTextVisible()
	{
		return m_informationalText.gameObject.activeSelf;
    }

    public bool ChapterTitleVisible()
    {
        return m_chapterTitle.gameObject.activeSelf;
    }

    private void HideInformationalText()
	{
		m_informationalText.gameObject.SetActive(false);
		m_informationalTextDark1.gameObject.SetActive(false);
		m_informationalTextDark2.gameObject.SetActive(false);
    }

    private void HideChapterTitle()
    {
        m_chapterTitle.gameObject.SetActive(false);
    }

	public bool SubtitleVisible()
	{
		return m_subtitleText.gameObject.activeSelf;
	}

    /// <summary>
    /// Expires the current subtitle now and drops the queued pieces, so the next expiry check in
    /// Update hides the line instead of advancing.
    /// </summary>
    public void ResetSubtitles()
	{
		m_subtitleTimer = m_clock.time;
        m_subtitleList.Clear();
	}

	/// <summary>
	/// A new line replaces the current one when the current line has expired or the new priority
	/// number is equal or lower, so lower numbers win. Example: while a priority 3 line runs, a
	/// priority 5 line is dropped and a priority 2 or 3 line replaces it. A dropped line is not
	/// queued.
	/// </summary>
	public void SetAndShowSubtitle(string subtitleText, float duration, int priority)
	{
		if ( m_subtitleTimer < m_clock.time || priority <= m_currentSubtitlePriority)
		{
			if ( m_subtitleText != null )
			{
				m_currentSubtitlePriority = priority;

				m_subtitleText.text = subtitleText;
				m_subtitleTimer = m_clock.time + duration;
				ShowSubtitle();
			}
		}
    }

    /// <summary>
    /// Subtitles give way to the trunk panel. Otherwise the background is sized to the text's
    /// preferred height plus 10 units without moving its anchor.
    /// </summary>
    public void ShowSubtitle()
    {
        if (!IsTrunkTextVisible())
        {
            m_subtitleText.gameObject.SetActive(true);
            m_subtitleDarkenBackground.gameObject.SetActive(true);

            float preferredHeight = m_subtitleText.preferredHeight + 10.0f;
            AdjustRectTransformToPreferreHeight(m_subtitleDarkenBackground.rectTransform, preferredHeight, false);
        }
        else
        {
            HideSubtitle();
        }
    }

    /// <summary>
    /// Re-evaluates subtitle visibility after a panel closes. The line is hidden while a trunk,
    /// list view, map or note is up and re-shown if time remains; otherwise the next queued piece
    /// is tried, and the line hides if none is left.
    /// </summary>
    public void CheckShowSubtitle()
    {
        if (IsTrunkTextVisible() || AnyInventoryOpen() || MapOrNoteViewOpen())
        {
            HideSubtitle();
        }
        else if (m_subtitleTimer - m_clock.time > 0)
        {
            if (!m_subtitleText.gameObject.activeSelf)
            {
                ShowSubtitle();
            }
        }
        else
        {
            if (!ShowNextSubtitleFromTags())
            {
                HideSubtitle();
            }
        }
    }

    public void HideSubtitle()
	{
		if ( m_subtitleText.gameObject.activeSelf )
		{
			m_subtitleText.gameObject.SetActive(false);
            m_subtitleDarkenBackground.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Chooses prompt art for the current input device, starting from the m_sprite...PSButton art.
    /// Each controller family gets its mapped sprite, and a keyboard gets key art for keyboardText
    /// (null when none exists). The remaining controller case applies the territory swap only when
    /// checkForActionCancelSwap is set.
    /// </summary>
    private UnityEngine.Sprite ConvertButtonOrTextToSpriteButton(UnityEngine.Sprite psButtonSprite, string keyboardText, bool checkForActionCancelSwap = true)
    {
        UnityEngine.Sprite buttonSprite = psButtonSprite;
        if (m_gameInput.IsUsingAnXboxController())
        {
            buttonSprite = ConvertThisSpriteToXboxOne(psButtonSprite);
        }
        else if (m_gameInput.IsUsingASwitchController())
        {
            buttonSprite = ConvertThisSpriteToSwitch(psButtonSprite, checkForActionCancelSwap, false);
        }
        else if (!m_gameInput.IsUsingAController())
        {
            buttonSprite = ConvertThisTexToKeyboardSprite(keyboardText);
        }
        else if (m_gameInput.IsPS4JapaneseTerritory())
        {
            if (checkForActionCancelSwap)
            {
                buttonSprite = CheckForPS4ButtonSwap(psButtonSprite);
            }
        }

        return buttonSprite;
    }

    /// <summary>
    /// Fills the trunk rows from m_currentTrunkContents. A non-null slot gets its name, sprite,
    /// colour and a take prompt; a null slot gives a blank row. Rows past the list are blank,
    /// except row 0, which reads NOTHINGUSEFUL when the list is empty. Resetting the timer marks
    /// the contents as shown, and the list reference is dropped afterwards.
    /// </summary>
    private void ShowFullTrunkContents()
    {
        m_trunkStringTextElement.text = m_currentTrunkContentsText;
        for (int i = 0; i < m_trunkContentsTextBoxes.Length; i++)
        {
            if (i < m_currentTrunkContents.Count)
            {
                if (m_currentTrunkContents[i] != null)
                {
                    m_trunkContentsTextBoxes[i].text = m_currentTrunkContents[i].m_object.GetPickupText(m_strings);
                    m_trunkContentsImages[i].gameObject.SetActive(true);
                    m_trunkContentsImages[i].sprite = m_currentTrunkContents[i].m_object.GetSprite();
                    m_trunkContentsImages[i].color = m_currentTrunkContents[i].m_object.m_spriteColor;
                    m_trunkContentsSideHelpText[i].text = m_strings.TOTAKE;

                    switch (i)
                    {
                        case 0:
                            // Rows 0 to 2 use three face-button sprites or the keys [1] to [3].
                            // Passing false keeps these buttons fixed whatever the action/cancel
                            // swap setting is.
                            m_trunkContentsSideHelpButton[i].sprite = ConvertButtonOrTextToSpriteButton(m_spriteTrianglePSButton, "[1]", false);
                            break;
                        case 1:
                            m_trunkContentsSideHelpButton[i].sprite = ConvertButtonOrTextToSpriteButton(m_spriteCirclePSButton, "[2]", false);
                            break;
                        case 2:
                            m_trunkContentsSideHelpButton[i].sprite = ConvertButtonOrTextToSpriteButton(m_spriteXPSButton, "[3]", false);
                            break;
                    }

                    m_trunkContentsSideHelpButton[i].gameObject.SetActive(true);
                }
                else
                {
                    m_trunkContentsTextBoxes[i].text = string.Empty;
                    m_trunkContentsImages[i].gameObject.SetActive(false);
                    m_trunkContentsSideHelpText[i].text = string.Empty;
                    m_trunkContentsSideHelpButton[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (i == 0)
                {
                    m_trunkContentsTextBoxes[i].text = m_strings.NOTHINGUSEFUL;
                }
                else
                {
                    m_trunkContentsTextBoxes[i].text = string.Empty;
                }

                m_trunkContentsImages[i].gameObject.SetActive(false);
                m_trunkContentsSideHelpText[i].text = string.Empty;
                m_trunkContentsSideHelpButton[i].gameObject.SetActive(false);
            }
        }

        m_currentTrunkShowFullContentsTime = -1;
        m_currentTrunkContents = null;
    }

    /// <summary>
    /// Called from Update; swaps the searching text for the contents once the delay stored by
    /// ShowTrunkText has passed.
    /// </summary>
    private void HandleTrunkText()
    {
        if (IsTrunkTextVisible() && m_currentTrunkShowFullContentsTime != -1 && m_currentTrunkShowFullContentsTime < m_clock.time)
        {
            ShowFullTrunkContents();
        }
    }

    public bool IsTrunkTextVisible()
    {
        return m_trunkSearchTextBox.gameObject.activeSelf;
    }

    /// <summary>
    /// Visible with the timer at -1 means the contents, not the searching text, are on screen.
    /// </summary>
    public bool IsFullTrunkTextVisible()
    {
        return IsTrunkTextVisible() && m_currentTrunkShowFullContentsTime == -1;
    }

    /// <summary>
    /// Shows the trunk panel either with its contents at once, or with SEARCHING text and empty
    /// rows for m_delayToShowFullContents seconds. The delay is skipped when showFullImmediately is
    /// set or the player is already search-standing. The list is kept by reference until drawn, and
    /// subtitles are hidden because they do not show over this panel.
    /// </summary>
    public void ShowTrunkText(List<InventoryObjectSlot> trunkContents, string contentsText, bool showFullImmediately = false)
    {
        m_currentTrunkContentsText = contentsText;
        m_currentTrunkContents = trunkContents;

        if (!showFullImmediately && !m_playerCore.CurrentlySearchStanding())
        {
            m_trunkStringTextElement.text = m_strings.SEARCHING;
            m_currentTrunkShowFullContentsTime = m_clock.time + m_delayToShowFullContents;
            for (int i = 0; i < m_trunkContentsTextBoxes.Length; i++)
            {
                m_trunkContentsTextBoxes[i].text = string.Empty;
                m_trunkContentsImages[i].gameObject.SetActive(false);
                m_trunkContentsSideHelpText[i].text = string.Empty;
                m_trunkContentsSideHelpButton[i].gameObject.SetActive(false);
            }
        }
        else
        {
            ShowFullTrunkContents();
        }

        m_trunkSearchTextBox.gameObject.SetActive(true);

        HideSubtitle();
    }

	/// <summary>
	/// Also clears m_playerCore.m_currentTrunk. Passing false skips CheckShowSubtitle; HideAllHUD
	/// and DrawInventoryMenu pass false so subtitles are not brought back while they are hiding
	/// things.
	/// </summary>
	public void HideTrunkText(bool showSubtitle = true)
	{
		if ( m_trunkSearchTextBox.gameObject.activeSelf )
		{
			m_trunkSearchTextBox.gameObject.SetActive(false);
		}

        m_currentTrunkShowFullContentsTime = -1;
        m_currentTrunkContents = null;
		m_playerCore.m_currentTrunk = null;

        if (showSubtitle)
        {
            CheckShowSubtitle();
        }
    }

    /// <summary>
    /// Used in swap mode, so the contents stay visible while the take prompts go away.
    /// </summary>
    public void HideTrunkSideHelpText()
    {
		for ( int i = 0; i < m_trunkContentsTextBoxes.Length; i++ )
		{
			m_trunkContentsSideHelpText[i].text = string.Empty;
			m_trunkContentsSideHelpButton[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Restarts the flash at m_healthFlashAlpha and stamps the start time; UpdateHealthFlash then
	/// fades it.
	/// </summary>
	public void StartHealthFlash()
	{
		if ( !m_debugCheats.m_debugDisableHUD )
		{
			Color startCol = m_healthFlash.color;
			startCol.a = m_healthFlashAlpha;
			m_healthFlash.color = startCol;
			m_healthFlash.gameObject.SetActive(true);
			m_screenFlashStart = m_clock.time;
		}
	}

	/// <summary>
	/// Fades the flash alpha linearly to 0 over m_healthflashDuration, then hides it and resets the
	/// start to -1. Example with 0.1 s and alpha 0.5: 0.05 s in, the alpha is 0.25.
	/// </summary>
	public void UpdateHealthFlash()
	{
		if ( m_screenFlashStart != -1.0f )
		{
			if ( m_screenFlashStart + m_healthflashDuration < m_clock.time )
			{
				m_screenFlashStart = -1.0f;
				m_healthFlash.gameObject.SetActive(false);
			}
			else
			{
				float lerpVal = ( m_clock.time - m_screenFlashStart ) / m_healthflashDuration;
				Color curCol = m_healthFlash.color;
				curCol.a = Mathf.Lerp(m_healthFlashAlpha, 0, lerpVal);
				m_healthFlash.color = curCol;
			}
		}
	}
	
	/// <summary>
	/// Can be called before this component's Awake, hence the DoHUDAwake call. The slider value is
	/// the argument times maxValue. At or below m_healthLowPercentage all parts take the low
	/// colour, and at 0 or below the handle and tip take the background colour. Above the threshold
	/// the colour blends from low to good by where the value lies between the threshold and 1.
	/// Every call fades the lower-left panel back in.
	/// </summary>
	public void SetHealthBar( float curHealthPercentage )
	{
		DoHUDAwake();
		m_healthSlider.value = curHealthPercentage * m_healthSlider.maxValue;

		if ( curHealthPercentage <= m_healthLowPercentage  )
		{
            m_healthSliderFillRectImage.color = m_healthLowColor;
			if ( curHealthPercentage <= 0.0f )
			{
                m_healthSliderHandleRectImage.color = m_healthSliderBackground.color;
                m_healthSliderBackgroundTip.color = m_healthSliderBackground.color;
			}
			else
			{
                m_healthSliderHandleRectImage.color = m_healthLowColor;
                m_healthSliderBackgroundTip.color = m_healthLowColor;
			}
		}
		else
		{
			Color curHandleCol = Color.Lerp(m_healthLowColor, m_healthGoodColor, ( curHealthPercentage - m_healthLowPercentage )/( 1.0f - m_healthLowPercentage ));
            m_healthSliderFillRectImage.color = curHandleCol;
            m_healthSliderHandleRectImage.color = curHandleCol;
            m_healthSliderBackgroundTip.color = curHandleCol;
		}

        StartFadeInLowerLeft();

    }

	/// <summary>
	/// Re-reads the equipped gun, chloroform and costume from the player inventory. It shows or
	/// hides each lower-right item and records its visible flag, so the fader touches only shown
	/// items. If any of the three is equipped, the panel fades back in.
	/// </summary>
	public void UpdateEquippedItemHUDVisibility()
	{
        if (m_playerInventory )
        {
            GunInHand currentGun = m_playerInventory.FindEquippedGun();

            bool doFade = false;
            
            if (currentGun != null)
            {
                m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.gunAmmo] = true;
                m_ammoCount.gameObject.SetActive(true);

                if (m_ammoCountImage)
                {
                    m_ammoCountImage.sprite = currentGun.m_sprite;
                    m_ammoCountImage.color = currentGun.m_spriteColor;
                }

                // Ammo is read from the slot indexed by the gun's type.
                SetAmmoCount(m_playerInventory.mv_gunAmmoCurrent[(int)currentGun.m_gunType]);
                doFade = true;
            }
            else
            {
                m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.gunAmmo] = false;
                m_ammoCount.gameObject.SetActive(false);
            }

            //UpdateChloroformCount
            int numInSlot;
            ChloroformPickup currentChloroform = m_playerInventory.FindEquippedChloroform(out numInSlot);
            if (currentChloroform != null)
            {
                m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.chloroform] = true;
                m_chloroformCount.gameObject.SetActive(true);

                m_chloroformCountImage.sprite = currentChloroform.m_sprite;
                m_chloroformCountImage.color = currentChloroform.m_spriteColor;

                m_chloroformCount.text = string.Empty + numInSlot;

                doFade = true;
            }
            else
            {
                m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.chloroform] = false;
                m_chloroformCount.gameObject.SetActive(false);
            }


            CostumePickup currentCostume = m_playerInventory.FindEquippedCostume();
            if (currentCostume != null)
            {
                m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.costume] = true;
                m_currentCostumeIcon.gameObject.SetActive(true);
                m_currentCostumeIcon.sprite = currentCostume.m_sprite;
                m_currentCostumeIcon.color = currentCostume.m_spriteColor;
                doFade = true;
            }
            else
            {
                m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.costume] = false;
                m_currentCostumeIcon.gameObject.SetActive(false);
            }

            if (doFade)
            {
                StartFadeInLowerRight();
            }
        }
	}

	/// <summary>
	/// Counts at or below m_ammoCountLowThreshold use the low colour: with the default of 3, a
	/// count of 3 is low and 4 is not.
	/// </summary>
	public void SetAmmoCount(int newAmmoCount)
	{
		m_ammoCount.text = " " + newAmmoCount;

		if ( newAmmoCount <= m_ammoCountLowThreshold )
		{
			m_ammoCount.color = m_ammoCountLowColor;
		}
		else
		{
			m_ammoCount.color = m_ammoGoodCountColor;
		}
	}

    /// <summary>
    /// -1 keeps the timer active but blank. Other values print with one decimal, so 12.34 shows as
    /// 12.3.
    /// </summary>
    public void SetCountdownTimer(float timeToDisplay)
    {
        m_countdownTimerActive = true;
        m_countdownTimer.gameObject.SetActive(true);
        if (timeToDisplay != -1.0f)
        {
            m_countdownTimer.text = m_strings.COUNTDOWN + " " +timeToDisplay.ToString ("0.0");
        }
        else
        {
            m_countdownTimer.text = string.Empty;
        }
        
    }

    public void HideCountdownTimer()
    {
        m_countdownTimerActive = false;
        m_countdownTimer.gameObject.SetActive(false);
    }

    public void HideAllPickupText()
    {
        for (int i = 0; i < m_itemPickupText.Length; i++)
        {
            m_itemPickupText[i].gameObject.SetActive(false);
        }

        m_itemPickupTextHasNote = false;
        m_itemPickupTextInventoryItem = false;
        m_itemPickupTextHasMap = false;
    }

    /// <summary>
    /// Maps a binding name to key art by string match. Any other name returns null, and callers
    /// then show the binding name as text.
    /// </summary>
    public Sprite GetKeyboardSprite(string text)
    {
        Sprite sprite = null;

        if (text == m_spaceString)
        {
            sprite = m_spriteKeyboardSpace;
        }
        else if (text == m_shiftString)
        {
            sprite = m_spriteKeyboardShift;
        }
        else if (text == m_ctrlString)
        {
            sprite = m_spriteKeyboardCtrl;
        }
        else if (text == m_fString)
        {
            sprite = m_spriteKeyboardF;
        }
        else if (text == m_iString)
        {
            sprite = m_spriteKeyboardI;
        }
        else if (text == m_mString)
        {
            sprite = m_spriteKeyboardM;
        }
        else if (text == m_nString)
        {
            sprite = m_spriteKeyboardN;
        }
        else if (text == m_eString)
        {
            sprite = m_spriteKeyboardE;
        }
        else if (text == m_rString)
        {
            sprite = m_spriteKeyboardR;
        }
        else if (text == m_zString)
        {
            sprite = m_spriteKeyboardZ;
        }

        return sprite;
    }

    public Sprite ConvertThisTexToKeyboardSprite(string text)
    {
        string temp;
        return ConvertThisTexToKeyboardSprite(text, out temp);
    }

    /// <summary>
    /// Turns a prompt placeholder into key art. Placeholders for rebindable actions read the
    /// current binding from m_gameInput, return it through currentMapping and look it up with
    /// GetKeyboardSprite. Fixed placeholders (mouse buttons, arrows, Esc, Space, digits) return
    /// their sprite directly with an empty mapping, and unknown ones log a warning and return null.
    /// </summary>
    public Sprite ConvertThisTexToKeyboardSprite(string text, out string currentMapping)
    {
        Sprite sprite = null;

        currentMapping = string.Empty;

        if (text == "[ACTION]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.actionGeneral);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[SHIFT]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.sprint);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[CTRL]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.visionMode);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[L MOUSE BUTTON]")
        {
            sprite = m_spriteKeyboardLMB;
        }
        else if (text == "[R MOUSE BUTTON]")
        {
            sprite = m_spriteKeyboardRMB;
        }
        else if (text == "[ARROWS]")
        {
            sprite = m_spriteKeyboardUpDownArrows;
        }
        else if (text == "[ESC]")
        {
            sprite = m_spriteKeyboardEsc;
        }
        else if (text == "[SPACE]")
        {
            sprite = m_spriteKeyboardSpace;
        }
        else if (text == "[F]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.controllerShoot);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[I]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.usableInventoryOpen);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[M]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.mapViewOpen);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[N]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.noteInventoryOpen);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[E]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.nonLethalActionKeyboard);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[R]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.throwRockKeyboard);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[Z]")
        {
            currentMapping = m_gameInput.GetKeyboardBinding(m_gameInput.m_actionSet.zoomCamera);
            sprite = GetKeyboardSprite(currentMapping);
        }
        else if (text == "[1]")
        {
            sprite = m_spriteKeyboard1;
        }
        else if (text == "[2]")
        {
            sprite = m_spriteKeyboard2;
        }
        else if (text == "[3]")
        {
            sprite = m_spriteKeyboard3;
        }
        else if (text == "[4]")
        {
            sprite = m_spriteKeyboard4;
        }
        else
        {
            Debug.LogWarning("Did not find keyboard button art for " + text);
        }

        return sprite;
    }

	/// <summary>
	/// Maps each m_sprite...PSButton field to its Switch-named counterpart, button by button; any
	/// other sprite is returned unchanged. Then, when checkForSwitchSwap is set and m_gameInput
	/// asks for the action/cancel swap, the A and B results are exchanged.
	/// </summary>
	public Sprite ConvertThisSpriteToSwitch(Sprite theButtonSprite, bool checkForSwitchSwap = true, bool mainMenuButtons = false)
	{
		Sprite buttonSprite = theButtonSprite;
		if ( buttonSprite == m_spriteXPSButton )
		{
			buttonSprite = m_spriteBSwitchButton;
		}
		else if ( buttonSprite == m_spriteSquarePSButton )
		{
			buttonSprite = m_spriteYSwitchButton;
		}
		else if ( buttonSprite == m_spriteTrianglePSButton )
		{
			buttonSprite = m_spriteXSwitchButton;
		}
		else if ( buttonSprite == m_spriteCirclePSButton )
		{
			buttonSprite = m_spriteASwitchButton;
		}
		else if ( buttonSprite == m_spriteTouchpadPSButton )
		{
			buttonSprite = m_spriteMinusSwitchButton;
		}
		else if ( buttonSprite == m_spriteLStickPSButton )
		{
			buttonSprite = m_spriteLStickSwitchButton;
		}
		else if ( buttonSprite == m_spriteRStickPSButton )
		{
			buttonSprite = m_spriteRStickSwitchButton;
		}
		else if ( buttonSprite == m_spriteLBPSButton )
		{
			buttonSprite = m_spriteLSwitchButton;
		}
		else if ( buttonSprite == m_spriteLTriggerPSButton )
		{
			buttonSprite = m_spriteLTriggerSwitchButton;
		}
		else if ( buttonSprite == m_spriteRBPSButton )
		{
			buttonSprite = m_spriteRSwitchButton;
		}
		else if ( buttonSprite == m_spriteRTriggerPSButton )
		{
			buttonSprite = m_spriteRTriggerSwitchButton;
		}

		if ( checkForSwitchSwap )
		{
			if ( m_gameInput.ActionCancelSwapInput ( mainMenuButtons ) )
			{
				if ( buttonSprite == m_spriteASwitchButton )
				{
					buttonSprite = m_spriteBSwitchButton;
				}
				else if ( buttonSprite == m_spriteBSwitchButton )
				{
					buttonSprite = m_spriteASwitchButton;
				}
			}
		}

		return buttonSprite;
	}

	/// <summary>
	/// Exchanges the X and circle sprites when m_gameInput reports the Japanese-territory setting;
	/// other sprites pass through.
	/// </summary>
	public Sprite CheckForPS4ButtonSwap(Sprite theButtonSprite)
	{
		Sprite buttonSprite = theButtonSprite;
		if ( m_gameInput.IsPS4JapaneseTerritory () )
		{
			if ( buttonSprite == m_spriteXPSButton )
			{
				buttonSprite = m_spriteCirclePSButton;
			}
			else if ( buttonSprite == m_spriteCirclePSButton )
			{
				buttonSprite = m_spriteXPSButton;
			}
		}

		return buttonSprite;
	}

	/// <summary>
	/// Same button-by-button lookup as the Switch version, but to the XB1 sprites, with no swap
	/// step.
	/// </summary>
	public Sprite ConvertThisSpriteToXboxOne(Sprite theButtonSprite)
	{
		Sprite buttonSprite = theButtonSprite;
		if ( theButtonSprite == m_spriteXPSButton )
		{
			buttonSprite = m_spriteAXB1Button;
		}
		else if ( theButtonSprite == m_spriteSquarePSButton )
		{
			buttonSprite = m_spriteXXB1Button;
		}
		else if ( theButtonSprite == m_spriteTrianglePSButton )
		{
			buttonSprite = m_spriteYXB1Button;
		}
		else if ( theButtonSprite == m_spriteCirclePSButton )
		{
			buttonSprite = m_spriteBXB1Button;
		}
		else if ( theButtonSprite == m_spriteTouchpadPSButton )
		{
			buttonSprite = m_spriteWindowsXB1Button;
		}
		else if ( theButtonSprite == m_spriteLStickPSButton )
		{
			buttonSprite = m_spriteLStickXB1Button;
		}
		else if ( theButtonSprite == m_spriteRStickPSButton )
		{
			buttonSprite = m_spriteRStickXB1Button;
		}
		else if ( theButtonSprite == m_spriteLBPSButton )
		{
			buttonSprite = m_spriteLBXB1Button;
		}
		else if ( theButtonSprite == m_spriteLTriggerPSButton )
		{
			buttonSprite = m_spriteLTriggerXB1Button;
		}
		else if ( theButtonSprite == m_spriteRBPSButton )
		{
			buttonSprite = m_spriteRBXB1Button;
		}
		else if ( theButtonSprite == m_spriteRTriggerPSButton )
		{
			buttonSprite = m_spriteRTriggerXB1Button;
		}

		return buttonSprite;
	}

	/// <summary>
	/// Like ConvertButtonOrTextToSpriteButton without the keyboard case. Within this class it is
	/// reached only when a controller is in use.
	/// </summary>
	public Sprite ConvertThisSpriteToRightConsole(Sprite theButtonSprite, bool checkForActionCancelSwap = true, bool mainMenuButtons = false)
	{
		Sprite buttonSprite = theButtonSprite;
		if ( m_gameInput.IsUsingAnXboxController() )
		{
			buttonSprite = ConvertThisSpriteToXboxOne(theButtonSprite);
		}
		else if ( m_gameInput.IsUsingASwitchController() )
		{
			buttonSprite = ConvertThisSpriteToSwitch(theButtonSprite, checkForActionCancelSwap, mainMenuButtons);
		}
        else if (m_gameInput.IsPS4JapaneseTerritory())
        {
            if (checkForActionCancelSwap)
            {
                buttonSprite = CheckForPS4ButtonSwap(theButtonSprite);
            }
        }

		return buttonSprite;
	}

	/// <summary>
	/// The swap is turned off while a conversation choice list is shown, so the numbered choices
	/// keep their buttons.
	/// </summary>
	private void ConvertTutorailButtonIconsToRightConsole()
	{
        bool checkForASBSwap = true;
        if (CurrentlyShowingListOfChoices())
        {
            checkForASBSwap = false;
        }

        m_tutorialText1Button.sprite = ConvertThisSpriteToRightConsole(m_tutorialText1Button.sprite, checkForASBSwap);
        m_tutorialText2Button.sprite = ConvertThisSpriteToRightConsole(m_tutorialText2Button.sprite, checkForASBSwap);
        m_tutorialText3Button.sprite = ConvertThisSpriteToRightConsole(m_tutorialText3Button.sprite, checkForASBSwap);
        m_tutorialText4Button.sprite = ConvertThisSpriteToRightConsole(m_tutorialText4Button.sprite, checkForASBSwap);
        m_tutorialTextInventoryButton.sprite = ConvertThisSpriteToRightConsole(m_tutorialTextInventoryButton.sprite, checkForASBSwap);
    }

    /// <summary>
    /// Detected from the prompt state: no trunk prompt and slot 1 keyed [1], which
    /// HandleTutorialText sets only for conversation choices.
    /// </summary>
    private bool CurrentlyShowingListOfChoices()
    {
        bool showingListOfChoices = false;
        if (m_tutorialTextSearchTrunkText.text == string.Empty && m_tutorialText1Key.text == "[1]")
        {
            showingListOfChoices = true;
        }

        return showingListOfChoices;
    }

    private void ConvertNotesButtonIconToRightConsole()
    {
        m_tutorialTextNotesButton.sprite = ConvertThisSpriteToRightConsole(m_tutorialTextNotesButton.sprite);
    }

    private void ConvertSearchTrunkButtonIconToRightConsole()
    {
        m_tutorialTextSearchTrunkButton.sprite = ConvertThisSpriteToRightConsole(m_tutorialTextSearchTrunkButton.sprite);
    }

    private void ConvertQuickInventoryButtonIconToRightConsole()
    {
        m_tutorialTextQuickInventoryButton.sprite = ConvertThisSpriteToRightConsole(m_tutorialTextQuickInventoryButton.sprite);
    }

	/// <summary>
	/// Rebuilds the button prompts every frame. All prompt texts are emptied first. One branch,
	/// chosen by menu, view state, hiding, conversation or interaction, then fills the numbered
	/// slots and the inventory, notes and trunk slots. Empty slots are compacted and the kill
	/// prompt added. Exactly one group is then displayed: the trunk prompt first, else the numbered
	/// slots, else the notes slot.
	/// </summary>
	private void HandleTutorialText()
	{
		bool showedKey = false;
		string currentControllerButtonText = string.Empty;
		string currentKeyboardButtonText = string.Empty;
		Sprite currentButtonImage = null;

		// Only the texts are emptied each frame, not the key texts or sprites. A branch that sets
		// a text must therefore also set its key and sprite, or it shows last frame's.
		m_tutorialText1.text = string.Empty;
		m_tutorialText2.text = string.Empty;
		m_tutorialText3.text = string.Empty;
		m_tutorialText4.text = string.Empty;
		m_tutorialTextInventory.text = string.Empty;
		m_tutorialTextNotesText.text = string.Empty;
        m_tutorialTextSearchTrunkText.text = string.Empty;
        m_tutorialTextQuickInventoryText.text = string.Empty;

        if (m_UIController && m_UIController.MenuIsUp())
        {
            m_tutorialText1.text = string.Empty;
            m_tutorialText2.text = string.Empty;
            m_tutorialTextNotesText.text = string.Empty;
        }
        else if (m_inventoryState == eInvState.NoteView || m_inventoryState == eInvState.MapView)
		{
			// Note and map views offer only the close prompt, in the notes slot.
			m_tutorialTextNotesText.text = m_strings.TOCLOSE;
			m_tutorialTextNotesKey.text = "[ESC]";
			m_tutorialTextNotesButton.sprite = m_spriteCirclePSButton;
			
			m_tutorialText1.text = string.Empty;
			m_tutorialText2.text = string.Empty;
		}
		else if ( m_inventoryState == eInvState.NoteInventory )
		{
            if ( m_playerInventory.HasNotes() )
            {
			    m_tutorialText1.text = m_strings.TOVIEW;
			    m_tutorialText1Key.text = "[SPACE]";
			    m_tutorialText1Button.sprite = m_spriteXPSButton;
			    m_tutorialText2.text = m_strings.TOSELECT;
			    m_tutorialText2Key.text = "[ARROWS]";
			    m_tutorialText2Button.sprite = m_spriteLStickPSButton;
                m_tutorialText3.text = m_strings.TOCLOSE;
                m_tutorialText3Key.text = "[ESC]";
                m_tutorialText3Button.sprite = m_spriteCirclePSButton;
            }
            else
            {
                m_tutorialText1.text = m_strings.TOCLOSE;
                m_tutorialText1Key.text = "[ESC]";
                m_tutorialText1Button.sprite = m_spriteLBPSButton;
                m_tutorialText2.text = string.Empty;
                m_tutorialText3.text = string.Empty;
            }

			m_tutorialTextInventory.text = m_strings.FORITEMS;
			m_tutorialTextInventoryKey.text = "[I]";
			m_tutorialTextInventoryButton.sprite = m_spriteRBPSButton;
			
			m_tutorialTextNotesText.text = string.Empty;
		}
		else if ( m_inventoryState == eInvState.UseableInventory )
		{
			if ( m_playerInventory.HasAnyUseable() )
			{
				m_tutorialText1Key.text = "[SPACE]";
				m_tutorialText1Button.sprite = m_spriteXPSButton;
				m_tutorialText2.text = m_strings.TOSELECT;
				m_tutorialText2Key.text = "[ARROWS]";
				m_tutorialText2Button.sprite = m_spriteLStickPSButton;
				m_tutorialText3.text = m_strings.TOCLOSE;
				m_tutorialText3Key.text = "[ESC]";
				m_tutorialText3Button.sprite = m_spriteCirclePSButton;

				if ( CurrentUseableIsEquipped() )
				{
					m_tutorialText1.text = m_strings.TOUNEQUIP;
				}
				else if ( CurrentUseableIsEquipable() )
				{
					m_tutorialText1.text = m_strings.TOEQUIP;
				}
				else if ( CurrentUseableIsUseableNow() )
				{
					m_tutorialText1.text = m_strings.TOUSE;
				}
				else
				{
					// Two spaces keep slot 1 non-empty, so slots 2 and 3 are not shifted into it
					// and the group still displays, but no action is offered.
					m_tutorialText1.text = "  ";
					m_tutorialText1Key.text = string.Empty;
					m_tutorialText1Button.sprite = null;
				}
			}
			else
			{
				m_tutorialText1.text = m_strings.TOCLOSE;
				m_tutorialText1Key.text = "[ESC]";
				m_tutorialText1Button.sprite = m_spriteCirclePSButton;
				m_tutorialText2.text = string.Empty;
				m_tutorialText3.text = string.Empty;
			}

			m_tutorialTextInventory.text = m_strings.FORNOTES;
			m_tutorialTextInventoryKey.text = "[N]";
			m_tutorialTextInventoryButton.sprite = m_spriteLBPSButton;
			
			m_tutorialTextNotesText.text = string.Empty;
		}
        else if (m_inventoryState == eInvState.InventorySwap)
        {
            m_tutorialText1.text = m_strings.TOSWAP;
            m_tutorialText1Key.text = "[SPACE]";
            m_tutorialText1Button.sprite = m_spriteXPSButton;
            m_tutorialText2.text = string.Empty;
            m_tutorialText3.text = string.Empty;
            m_tutorialTextInventory.text = string.Empty;
            m_tutorialTextInventoryKey.text = string.Empty;
            m_tutorialTextInventoryButton.sprite = null;
            m_tutorialTextNotesText.text = string.Empty;
        }
		else if ( m_playerCore.IsHiding() )
		{
			if ( m_playerCore.IsHiding() )
			{
				m_tutorialText1.text = m_strings.TOUNHIDE;
				m_tutorialText1Key.text = "[ACTION]";
                m_tutorialText1Button.sprite = m_spriteSquarePSButton;

                m_tutorialText2.text = string.Empty;
				m_tutorialText3.text = string.Empty;
			}
		}
        else if (m_playerCore.CurrentlyDoingConversationInput())
        {
            if (!m_playerCore.mv_currentPlayerInteractDontDisplay)
            {
                // The four conversation choices map to slots 1 to 4 with keys [1] to [4]. A choice
                // of none becomes a single space, which holds the slot's row but shows no key.
                for (int i = 0; i < 4; i++)
                {
                    string stringToPrint = string.Empty;

                    if (m_playerCore.m_currentConvChoiceType[i] == eConvChoice.InternalFollow)
                    {
                        stringToPrint = m_strings.TOHAVEFOLLOW;
                    }
                    else if (m_playerCore.m_currentConvChoiceType[i] == eConvChoice.InternalReceiveObj)
                    {
                        stringToPrint = m_strings.TOSHOW + " " + m_playerCore.mv_playerUseStringCurrent;
                    }
                    else if (m_playerCore.m_currentConvChoiceType[i] != eConvChoice.none)
                    {
                        stringToPrint = m_strings.GetConvChoiceTypeString(m_playerCore.m_currentConvChoiceType[i]);
                    }
                    else
                    {
                        stringToPrint = " ";
                    }

                    if (stringToPrint != string.Empty)
                    {
                        switch (i)
                        {
                            case 0:
                                m_tutorialText1.text = stringToPrint;
                                if (stringToPrint != " ")
                                {
                                    m_tutorialText1Key.text = "[1]";
                                    m_tutorialText1Button.sprite = m_spriteSquarePSButton;
                                }
                                else
                                {
                                    m_tutorialText1Key.text = string.Empty;
                                }
                                break;
                            case 1:
                                m_tutorialText2.text = stringToPrint;
                                if (stringToPrint != " ")
                                {
                                    m_tutorialText2Key.text = "[2]";
                                    m_tutorialText2Button.sprite = m_spriteTrianglePSButton;
                                }
                                else
                                {
                                    m_tutorialText2Key.text = string.Empty;
                                }
                                break;
                            case 2:
                                m_tutorialText3.text = stringToPrint;
                                if (stringToPrint != " ")
                                {
                                    m_tutorialText3Key.text = "[3]";
                                    m_tutorialText3Button.sprite = m_spriteCirclePSButton;
                                }
                                else
                                {
                                    m_tutorialText3Key.text = string.Empty;
                                }
                                break;
                            case 3:
                                m_tutorialText4.text = stringToPrint;
                                if (stringToPrint != " ")
                                {
                                    m_tutorialText4Key.text = "[4]";
                                    m_tutorialText4Button.sprite = m_spriteXPSButton;
                                }
                                else
                                {
                                    m_tutorialText4Key.text = string.Empty;
                                }
                                break;
                        }
                    }
                }
                // Subtitles stay hidden while choices are on screen.
                HideSubtitle();
            }
            else
            {
                // When the conversation is not displayed, only the skip prompt shows, in slot 2;
                // the compaction below moves it to slot 1.
                m_tutorialText2.text = m_strings.SKIPDIALOG;
                m_tutorialText2Button.sprite = m_spriteTrianglePSButton;
                m_tutorialText2Key.text = "[E]";
            }
        }
        else
		{
            // Interaction prompts need a usable target and either a take action or a player who is
            // not busy. Each of the four interaction kinds from m_playerCore fills its own slot:
            // use in slot 1, non-lethal in 2, third in 3, while the lethal one is held back for
            // the compaction step.
            if (m_playerCore.CurrentlyHasUsable() && !m_playerCore.mv_currentPlayerInteractDontDisplay && (m_playerCore.CurrentlyHasTakeType() || !m_playerCore.PlayerIsBusy()))
            {
                m_tutorialText1Button.sprite = m_spriteSquarePSButton;
                m_tutorialText2Button.sprite = m_spriteTrianglePSButton;
                m_tutorialText3Button.sprite = m_spriteCirclePSButton;
                m_tutorialTextSearchTrunkButton.sprite = m_spriteSquarePSButton;

                m_tutorialText3.text = string.Empty;
                m_tutorialTextInventory.text = string.Empty;
                m_tutorialTextSearchTrunkText.text = string.Empty;

                switch (m_playerCore.mv_currentPlayerInteractUse)
                {
                    case ePlayerInteractTypeUse.SearchBody:
                        m_tutorialText1.text = m_strings.TOSEARCHBODY;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;
                    case ePlayerInteractTypeUse.SearchBodyAgain:
                        m_tutorialText1.text = m_strings.TOSEARCHBODYAGAIN;
                        m_tutorialText1Key.text = "[ACTION]";
                        break;
                    case ePlayerInteractTypeUse.SearchStanding:
                        m_tutorialText1.text = m_strings.TOSEARCH;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;
                    case ePlayerInteractTypeUse.TurnOn:
                        m_tutorialText1.text = m_strings.TOTURNON;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;
                    case ePlayerInteractTypeUse.Talk:
                        m_tutorialText1.text = m_strings.TOTALK;
                        m_tutorialText1Key.text = "[ACTION]";
                        // Offering a talk prompt also tells the camera that a conversation is
                        // available.
                        m_cameraMovement.SetConversationAvailableTime();
                        break;
                    case ePlayerInteractTypeUse.StopFollowing:
                        m_tutorialText1.text = m_strings.TOHAVEWAIT;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;
                    case ePlayerInteractTypeUse.ResumeFollowing:
                        m_tutorialText1.text = m_strings.TOHAVEFOLLOW;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;

                    case ePlayerInteractTypeUse.Unhide:
                        m_tutorialText1.text = m_strings.TOUNHIDE;
                        m_tutorialText1Key.text = "[ACTION]";

                        m_tutorialText2.text = string.Empty;
                        break;
                    case ePlayerInteractTypeUse.CageBreakOut:
                        m_tutorialText1.text = m_strings.TOFORCEOPEN;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;
                    case ePlayerInteractTypeUse.CageClose:
                        m_tutorialText1.text = m_strings.TOCLOSE;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;

                    case ePlayerInteractTypeUse.SearchTrunk:
                        m_tutorialText1.text = m_strings.TOSEARCH;
                        m_tutorialText1Key.text = "[ACTION]";
                        break;

                    case ePlayerInteractTypeUse.SearchTrunkAgain:
                        m_tutorialText1.text = m_strings.TOSEARCHAGAIN;
                        m_tutorialText1Key.text = "[ACTION]";
                        break;
                    case ePlayerInteractTypeUse.SearchWait:
                    case ePlayerInteractTypeUse.SearchTakeBlocked:
                        m_tutorialText1.text = string.Empty;

                        break;
                    case ePlayerInteractTypeUse.Disable:
                        m_tutorialText1.text = m_strings.TODISABLEWITHMETALSHARD;
                        m_tutorialText1Key.text = "[ACTION]";

                        break;

                    case ePlayerInteractTypeUse.DisableNeedObj:
                        m_tutorialText1.text = m_strings.NEEDMETALSHARDTODISABLE;
                        m_tutorialText1Key.text = string.Empty;
                        break;

                    case ePlayerInteractTypeUse.TakeFromTrunk:
                    case ePlayerInteractTypeUse.TakeFromBody:
                        m_tutorialTextSearchTrunkText.text = m_strings.TOTAKEALL;
                        m_tutorialTextSearchTrunkKey.text = "[ACTION]";
                        m_tutorialText1.text = string.Empty;
                        break;
                    case ePlayerInteractTypeUse.TakeFromTrunkEmpty:
                    case ePlayerInteractTypeUse.TakeFromBodyEmpty:
                        m_tutorialTextSearchTrunkText.text = m_strings.TOEXIT;
                        m_tutorialTextSearchTrunkKey.text = "[ACTION]";
                        m_tutorialText1.text = string.Empty;
                        break;
                    case ePlayerInteractTypeUse.none:
                    case ePlayerInteractTypeUse.CurrentlyTalking:
                        m_tutorialText1.text = string.Empty;
                        break;
                    default:
                        Debug.LogError("Unsupported!  Unsupported!");
                        break;
                }

                switch (m_playerCore.mv_currentPlayerInteractNonLethal)
                {
                    case ePlayerInteractTypeNonLethal.CarryBody:
                        m_tutorialText2.text = m_strings.TOCARRYBODY;
                        m_tutorialText2Key.text = "[E]";

                        break;
                    case ePlayerInteractTypeNonLethal.Subdue:
                        m_tutorialText2.text = m_strings.TOSUBDUE;
                        m_tutorialText2Key.text = "[E]";

                        break;
                    case ePlayerInteractTypeNonLethal.StashBody:
                        m_tutorialText2.text = m_strings.TOSTASHBODY;
                        m_tutorialText2Key.text = "[E]";

                        break;
                    case ePlayerInteractTypeNonLethal.RetrieveBody:
                        m_tutorialText2.text = m_strings.TORETRIEVEBODY;
                        m_tutorialText2Key.text = "[E]";

                        break;
                    case ePlayerInteractTypeNonLethal.SkipDialog:
                        m_tutorialText2.text = m_strings.SKIPDIALOG;
                        m_tutorialText2Key.text = "[E]";
                        break;
                    case ePlayerInteractTypeNonLethal.Hide:
                        m_tutorialText2.text = m_strings.TOHIDEINSIDE;
                        m_tutorialText2Key.text = "[E]";
                        break;
                    case ePlayerInteractTypeNonLethal.HideBlocked:
                        m_tutorialText2.text = m_strings.CANTHIDEWHENINSIGHT;
                        m_tutorialText2Key.text = string.Empty;
                        break;

                    case ePlayerInteractTypeNonLethal.TrunkHasBodyAlready:
                        m_tutorialText2.text = m_strings.HASSTASHEDBODY;
                        m_tutorialText2Key.text = string.Empty;
                        break;

                    case ePlayerInteractTypeNonLethal.ResetAlarm:
                        m_tutorialText2.text = m_strings.TOTURNOFFALARM;
                        m_tutorialText2Key.text = "[E]";
                        break;

                    case ePlayerInteractTypeNonLethal.ResetAlarmNeedObj:
                        m_tutorialText2.text = m_strings.NEEDOVERRIDEWIRE;
                        m_tutorialText2Key.text = string.Empty;
                        break;
                    case ePlayerInteractTypeNonLethal.none:
                    case ePlayerInteractTypeNonLethal.Unhide:
                    case ePlayerInteractTypeNonLethal.TakeFromSlot1:
                    case ePlayerInteractTypeNonLethal.SearchWait:
                        m_tutorialText2.text = string.Empty;
                        break;
                    case ePlayerInteractTypeNonLethal.Talk:
                        m_tutorialText2.text = m_strings.TOTALK;
                        m_tutorialText2Key.text = "[E]";

                        m_cameraMovement.SetConversationAvailableTime();
                        break;
                    default:
                        Debug.LogError("Unsupported!  Unsupported!");
                        break;
                }

                switch (m_playerCore.mv_currentPlayerInteractThird)
                {
                    case ePlayerInteractTypeThird.JoinCult:
                        m_tutorialText3.text = m_strings.TOJOINMISSION;
                        m_tutorialText3Key.text = "[CTRL]";
                        break;

                    case ePlayerInteractTypeThird.Give:
                        m_tutorialText3.text = m_strings.TOGIVE + " " + m_playerCore.mv_playerUseStringCurrent;
                        m_tutorialText3Key.text = "[CTRL]";
                        break;
                    case ePlayerInteractTypeThird.Show:
                        m_tutorialText3.text = m_strings.TOSHOW + " " + m_playerCore.mv_playerUseStringCurrent;
                        m_tutorialText3Key.text = "[CTRL]";
                        break;
                    case ePlayerInteractTypeThird.Follow:
                        m_tutorialText3.text = m_strings.TOHAVEFOLLOW;
                        m_tutorialText3Key.text = "[CTRL]";

                        break;
                    case ePlayerInteractTypeThird.none:
                        m_tutorialText3.text = string.Empty;
                        break;
                    default:
                        Debug.LogError("Unsupported!  Unsupported!");
                        break;
                }

                switch (m_playerCore.mv_currentPlayerInteractLethal)
                {
                    case ePlayerInteractTypeLethal.Kill:
                        currentControllerButtonText = m_strings.TOKILL;
                        currentKeyboardButtonText = "[F]";
                        currentButtonImage = m_spriteRTriggerPSButton;
                        break;

                    case ePlayerInteractTypeLethal.none:
                        break;
                    default:
                        Debug.LogError("Unsupported!  Unsupported!");
                        break;
                }

                // While the trunk panel is up the numbered slots are emptied, so only the trunk
                // prompt can show.
                if (IsTrunkTextVisible())
                {
                    m_tutorialText1.text = string.Empty;
                    m_tutorialText2.text = string.Empty;
                    m_tutorialText3.text = string.Empty;
                    m_tutorialText4.text = string.Empty;
                }

                m_tutorialTextNotesText.text = string.Empty;
            }
			else
			{
				// Help prompts appear only when no interaction prompt is available. showedKey
				// records that the prompt reached this path.
				if ( mv_helpTextPrompt != eHelpTextPrompt.None )
				{
					showedKey = true;
					m_tutorialText2.text = string.Empty;
					m_tutorialText3.text = string.Empty;
					m_tutorialTextInventory.text = string.Empty;
					switch ( mv_helpTextPrompt )
					{
					case eHelpTextPrompt.Sprint:
						m_tutorialText1.text = m_strings.TUTORIALHOLDTOSPRINT;
						m_tutorialText1Button.sprite = m_spriteXPSButton;
                        m_tutorialText1Key.text = "[SHIFT]";
                        break;
                      case eHelpTextPrompt.ViewMode:
                        m_tutorialText1.text = m_strings.TUTORIALHOLDVIEWCONES;
                        m_tutorialText1Key.text = "[CTRL]";
                        m_tutorialText1Button.sprite = m_spriteCirclePSButton;
                        break;
                      case eHelpTextPrompt.MapView:
						m_tutorialText1.text = m_strings.TUTORIALFORMAP;
						m_tutorialText1Key.text = "[M]";
						m_tutorialText1Button.sprite = m_spriteTouchpadPSButton;

						break;
                    case eHelpTextPrompt.AimMode:
                        m_tutorialText1.text = m_strings.TUTORIALHOLDTOAIM;
                        m_tutorialText1Key.text = "[R MOUSE BUTTON]";
                        m_tutorialText1Button.sprite = m_spriteLTriggerPSButton;

                        m_tutorialText2.text = m_strings.TUTORIALHOLDTOFIRE;
                        m_tutorialText2Key.text = "[L MOUSE BUTTON]";
                        m_tutorialText2Button.sprite = m_spriteRTriggerPSButton;
                        break;

                    case eHelpTextPrompt.ThrowRock:
                        m_tutorialText1.text = m_strings.TUTORIALHOLDTOTHROW;
                        m_tutorialText1Key.text = "[R]";
                        m_tutorialText1Button.sprite = m_spriteTrianglePSButton;
                        break;
                    default:
						m_tutorialText1.text = string.Empty;
						break;
					}

					m_tutorialTextNotesText.text = string.Empty;
				}
				else
				{
					m_tutorialText1.text = string.Empty;
					m_tutorialText2.text = string.Empty;
					m_tutorialTextNotesText.text = string.Empty;
				}
			}
		}
		
		// A help prompt that could not be shown this frame is discarded, not kept for later.
		if ( !showedKey && mv_helpTextPrompt != eHelpTextPrompt.None )
		{
			mv_helpTextPrompt = eHelpTextPrompt.None;
		}

        bool controllerInUse = m_gameInput.IsUsingAController();

		// Compaction. If slot 1 is empty but slot 2 is not, slots 2 and 3 move up and the kill
		// prompt fills slot 3; otherwise the kill prompt takes slot 3 only when it is free.
		// Example: with only subdue in slot 2 and kill available, the result is subdue, empty,
		// kill. Slot 4 never moves.
		if ( m_tutorialText2.text != string.Empty && m_tutorialText1.text == string.Empty )
		{
			m_tutorialText1.text = m_tutorialText2.text;
			m_tutorialText1Key.text = m_tutorialText2Key.text;
			m_tutorialText1Button.sprite = m_tutorialText2Button.sprite;

			m_tutorialText2.text = m_tutorialText3.text;
			m_tutorialText2Key.text = m_tutorialText3Key.text;
			m_tutorialText2Button.sprite = m_tutorialText3Button.sprite;

			m_tutorialText3.text = currentControllerButtonText;
			m_tutorialText3Key.text = currentKeyboardButtonText;
			m_tutorialText3Button.sprite = currentButtonImage;
		}
		else if ( m_tutorialText3.text == string.Empty && currentControllerButtonText != string.Empty )
		{
			m_tutorialText3.text = currentControllerButtonText;
			m_tutorialText3Key.text = currentKeyboardButtonText;
			m_tutorialText3Button.sprite = currentButtonImage;
		}

        // The trunk prompt takes priority and hides the other groups. With a keyboard, key art is
        // used when found; otherwise the bound key name is shown as text.
        if (m_tutorialTextSearchTrunkText.text != string.Empty)
        {
            mv_lastDisplayedTutorialText = m_clock.time;
            if (controllerInUse)
            {
                ConvertSearchTrunkButtonIconToRightConsole();
            }

            m_tutorialTextSearchTrunkText.gameObject.SetActive(true);
            if (controllerInUse)
            {
                m_tutorialTextSearchTrunkKey.gameObject.SetActive(false);
                m_tutorialTextSearchTrunkButton.gameObject.SetActive(true);
            }
            else
            {
                string mapping = string.Empty;
                m_tutorialTextSearchTrunkButton.sprite = ConvertThisTexToKeyboardSprite(m_tutorialTextSearchTrunkKey.text, out mapping);
                if (m_tutorialTextSearchTrunkButton.sprite != null)
                {
                    m_tutorialTextSearchTrunkKey.gameObject.SetActive(false);
                    m_tutorialTextSearchTrunkButton.gameObject.SetActive(true);
                }
                else
                {
                    m_tutorialTextSearchTrunkKey.text = mapping;
                    m_tutorialTextSearchTrunkKey.gameObject.SetActive(true);
                    m_tutorialTextSearchTrunkButton.gameObject.SetActive(false);
                }
            }
            HideMainTutorialText();
            HideNotesTutorialText();
        }
        else if (m_tutorialText1.text != string.Empty)
		{
            // Slot 1 decides whether the numbered group shows at all. With a controller the key
            // text is hidden and the converted sprite shown; with a keyboard each placeholder
            // resolves to key art, falling back to the binding name as text.
            mv_lastDisplayedTutorialText = m_clock.time;

            m_tutorialText1.gameObject.SetActive(true);

			if ( controllerInUse )
			{
				ConvertTutorailButtonIconsToRightConsole();
			}

			if ( m_tutorialText1Key.text != string.Empty )
			{
				if ( controllerInUse )
				{
					m_tutorialText1Key.gameObject.SetActive(false);

					if ( m_tutorialText1Button.sprite != null )
					{
						m_tutorialText1Button.gameObject.SetActive(true);
					}
					else
					{
						m_tutorialText1Button.gameObject.SetActive(false);
					}
				}
				else
				{
					string mapping = string.Empty;
					m_tutorialText1Button.sprite = ConvertThisTexToKeyboardSprite(m_tutorialText1Key.text,  out mapping);
					if ( m_tutorialText1Button.sprite == null )
					{
						m_tutorialText1Key.text = mapping;
						m_tutorialText1Key.gameObject.SetActive(true);
						m_tutorialText1Button.gameObject.SetActive(false);
					}
					else
					{
						m_tutorialText1Key.gameObject.SetActive(false);
						m_tutorialText1Button.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				m_tutorialText1Key.gameObject.SetActive(false);
				m_tutorialText1Button.gameObject.SetActive(false);
			}

			if ( m_tutorialText2.text != string.Empty )
			{
				m_tutorialText2.gameObject.SetActive(true);
				if ( m_tutorialText2Key.text != string.Empty )
				{
					if ( controllerInUse )
					{
						m_tutorialText2Button.gameObject.SetActive(true);
						m_tutorialText2Key.gameObject.SetActive(false);
					}
					else
					{
						string mapping = string.Empty;
						m_tutorialText2Button.sprite = ConvertThisTexToKeyboardSprite(m_tutorialText2Key.text, out mapping);
						if ( m_tutorialText2Button.sprite == null )
						{
							m_tutorialText2Key.text = mapping;
							m_tutorialText2Key.gameObject.SetActive(true);
							m_tutorialText2Button.gameObject.SetActive(false);
						}
						else
						{
							m_tutorialText2Key.gameObject.SetActive(false);
							m_tutorialText2Button.gameObject.SetActive(true);
						}
					}
				}
				else
				{
					m_tutorialText2Button.gameObject.SetActive(false);
					m_tutorialText2Key.gameObject.SetActive(false);
				}
			}
			else
			{
				m_tutorialText2.gameObject.SetActive(false);
				m_tutorialText2Key.gameObject.SetActive(false);
				m_tutorialText2Button.gameObject.SetActive(false);
			}

			if ( m_tutorialText3.text != string.Empty )
			{
				m_tutorialText3.gameObject.SetActive(true);
				if ( m_tutorialText3Key.text != string.Empty )
				{
				    if ( controllerInUse )
					{
						m_tutorialText3Button.gameObject.SetActive(true);
						m_tutorialText3Key.gameObject.SetActive(false);
					}
					else
					{
						string mapping = string.Empty;
						m_tutorialText3Button.sprite = ConvertThisTexToKeyboardSprite(m_tutorialText3Key.text, out mapping);
						if ( m_tutorialText3Button.sprite == null )
						{
							m_tutorialText3Key.text = mapping;
							m_tutorialText3Key.gameObject.SetActive(true);
							m_tutorialText3Button.gameObject.SetActive(false);
						}
						else
						{
							m_tutorialText3Key.gameObject.SetActive(false);
							m_tutorialText3Button.gameObject.SetActive(true);
						}
					}
				}
				else
				{
					m_tutorialText3Button.gameObject.SetActive(false);
					m_tutorialText3Key.gameObject.SetActive(false);
				}
			}
			else
			{
				m_tutorialText3.gameObject.SetActive(false);
				m_tutorialText3Key.gameObject.SetActive(false);
				m_tutorialText3Button.gameObject.SetActive(false);
			}
			
			if ( m_tutorialText4.text != string.Empty )
			{
				m_tutorialText4.gameObject.SetActive(true);
				if ( m_tutorialText4Key.text != string.Empty )
				{
					if ( controllerInUse )
					{
						m_tutorialText4Button.gameObject.SetActive(true);
						m_tutorialText4Key.gameObject.SetActive(false);
					}
					else
					{
						string mapping = string.Empty;
						m_tutorialText4Button.sprite = ConvertThisTexToKeyboardSprite(m_tutorialText4Key.text, out mapping);
						if ( m_tutorialText4Button.sprite == null  )
						{
							m_tutorialText4Key.text = mapping;
							m_tutorialText4Key.gameObject.SetActive(true);
							m_tutorialText4Button.gameObject.SetActive(false);
						}
						else
						{
							m_tutorialText4Key.gameObject.SetActive(false);
							m_tutorialText4Button.gameObject.SetActive(true);
						}
					}
				}
				else
				{
					m_tutorialText4Button.gameObject.SetActive(false);
					m_tutorialText4Key.gameObject.SetActive(false);
				}
			}
			else
			{
				m_tutorialText4.gameObject.SetActive(false);
				m_tutorialText4Key.gameObject.SetActive(false);
				m_tutorialText4Button.gameObject.SetActive(false);
			}

			if ( m_tutorialTextInventory.text != string.Empty )
			{
				m_tutorialTextInventory.gameObject.SetActive(true);
				if ( controllerInUse )
				{
					m_tutorialTextInventoryButton.gameObject.SetActive(true);
					m_tutorialTextInventoryKey.gameObject.SetActive(false);
				}
				else
				{
					string mapping = string.Empty;
					m_tutorialTextInventoryButton.sprite = ConvertThisTexToKeyboardSprite(m_tutorialTextInventoryKey.text, out mapping);
					if ( m_tutorialTextInventoryButton.sprite == null )
					{
						m_tutorialTextInventoryKey.text = mapping;
						m_tutorialTextInventoryKey.gameObject.SetActive(true);
						m_tutorialTextInventoryButton.gameObject.SetActive(false);
					}
					else
					{
						m_tutorialTextInventoryKey.gameObject.SetActive(false);
						m_tutorialTextInventoryButton.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				m_tutorialTextInventory.gameObject.SetActive(false);
				m_tutorialTextInventoryKey.gameObject.SetActive(false);
				m_tutorialTextInventoryButton.gameObject.SetActive(false);
			}

			// The notes prompt is hidden whenever the numbered group shows.
			HideNotesTutorialText();
		}
        else if (m_tutorialTextNotesText.text != string.Empty)
        {
            mv_lastDisplayedTutorialText = m_clock.time;
            if ( controllerInUse )
			{
				ConvertNotesButtonIconToRightConsole();
			}
            m_tutorialTextNotesText.gameObject.SetActive(true);
            if (controllerInUse)
            {
                m_tutorialTextNotesKey.gameObject.SetActive(false);
                m_tutorialTextNotesButton.gameObject.SetActive(true);
            }
            else
            {
                string mapping = string.Empty;
                m_tutorialTextNotesButton.sprite = ConvertThisTexToKeyboardSprite(m_tutorialTextNotesKey.text, out mapping);
                if (m_tutorialTextNotesButton.sprite == null)
                {
                    m_tutorialTextNotesKey.text = mapping;
                    m_tutorialTextNotesKey.gameObject.SetActive(true);
                    m_tutorialTextNotesButton.gameObject.SetActive(false);
                }
                else
                {
                    m_tutorialTextNotesKey.gameObject.SetActive(false);
                    m_tutorialTextNotesButton.gameObject.SetActive(true);
                }
            }

            HideMainTutorialText();
        }
        else
		{
			HideAllTutorialText();
		}

        //Quick inventory
        if (ItemPickupTextVisible() && m_itemPickupTextHasNote)
        {
            // Quick-open prompt for the latest pickups, checked in the order note, map, item. It
            // does not depend on the groups above but uses the same device handling.
            m_tutorialTextQuickInventoryText.text = m_strings.TOVIEWDOCUMENT;
            m_tutorialTextQuickInventoryKey.text = "[N]";
            m_tutorialTextQuickInventoryButton.sprite = m_spriteLBPSButton;
        }
        else if (ItemPickupTextVisible() && m_itemPickupTextHasMap)
        {
            m_tutorialTextQuickInventoryText.text = m_strings.FORMAP;
            m_tutorialTextQuickInventoryKey.text = "[M]";
            m_tutorialTextQuickInventoryButton.sprite = m_spriteTouchpadPSButton;
        }
        else if (ItemPickupTextVisible() && m_itemPickupTextInventoryItem)
        {
            m_tutorialTextQuickInventoryText.text = m_strings.TOOPENINVENTORY;
            m_tutorialTextQuickInventoryKey.text = "[I]";
            m_tutorialTextQuickInventoryButton.sprite = m_spriteRBPSButton;
        }
        else
        {
            m_tutorialTextQuickInventoryText.text = string.Empty;
        }

        if (m_tutorialTextQuickInventoryText.text != string.Empty)
        {
            mv_lastDisplayedTutorialText = m_clock.time;
            if (controllerInUse)
            {
                ConvertQuickInventoryButtonIconToRightConsole();
            }
            m_tutorialTextQuickInventoryText.gameObject.SetActive(true);
            if (controllerInUse)
            {
                m_tutorialTextQuickInventoryKey.gameObject.SetActive(false);
                m_tutorialTextQuickInventoryButton.gameObject.SetActive(true);
            }
            else
            {
                string mapping = string.Empty;
                m_tutorialTextQuickInventoryButton.sprite = ConvertThisTexToKeyboardSprite(m_tutorialTextQuickInventoryKey.text, out mapping);
                if (m_tutorialTextQuickInventoryButton.sprite == null)
                {
                    m_tutorialTextQuickInventoryKey.text = mapping;
                    m_tutorialTextQuickInventoryKey.gameObject.SetActive(true);
                    m_tutorialTextQuickInventoryButton.gameObject.SetActive(false);
                }
                else
                {
                    m_tutorialTextQuickInventoryKey.gameObject.SetActive(false);
                    m_tutorialTextQuickInventoryButton.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            HideQuickInventoryHelpText();
        }
    }

    private void UpdateHelpTextPrompt()
	{
		if ( mv_helpTextPrompt != eHelpTextPrompt.None )
		{
			if ( m_clock.time > mv_helpTextDisplayTime )
			{
				mv_helpTextPrompt = eHelpTextPrompt.None;
            }
		}
	}

    /// <summary>
    /// Ignored when the tutorial reminder manager says tutorial text is off. A new prompt replaces
    /// any pending one and restarts its timer.
    /// </summary>
    public void SetHelpTextPrompt(eHelpTextPrompt newPrompt)
    {
        if (m_tutorialTextManager.DoTutorialText())
        {
            mv_helpTextPrompt = newPrompt;
            mv_helpTextDisplayTime = m_clock.time + m_helpTextDisplayDuration;
        }
    }

    public void HideReticle()
    {
        m_aimReticleCursor.gameObject.SetActive(false);
        m_nonAimCursor.gameObject.SetActive(false);
    }

    /// <summary>
    /// Left panel: the four health bar images, all marked visible. Right panel: one image and one
    /// text per eLowerRightHUDItems slot, hidden until UpdateEquippedItemHUDVisibility marks them.
    /// The costume slot has no text, and the fader checks for that.
    /// </summary>
    private void InitHUDItemLists()
    {
        m_lowerLeftHUDImages = new Image[4];
        m_lowerLeftHUDItemVisible = new bool[4];

        m_lowerLeftHUDImages[0] = m_healthSliderFillRectImage;
        m_lowerLeftHUDItemVisible[0] = true;

        m_lowerLeftHUDImages[1] = m_healthSliderBackground;
        m_lowerLeftHUDItemVisible[1] = true;

        m_lowerLeftHUDImages[2] = m_healthSliderHandleRectImage;
        m_lowerLeftHUDItemVisible[2] = true;

        m_lowerLeftHUDImages[3] = m_healthSliderBackgroundTip;
        m_lowerLeftHUDItemVisible[3] = true;

        m_lowerRightHUDImages = new Image[(int)eLowerRightHUDItems.count];
        m_lowerRightHUDTexts = new Text[(int)eLowerRightHUDItems.count];
        m_lowerRightHUDItemVisible = new bool[(int)eLowerRightHUDItems.count];

        m_lowerRightHUDImages[(int)eLowerRightHUDItems.gunAmmo] = m_ammoCount.GetComponentInChildren<Image>();
        m_lowerRightHUDTexts[(int)eLowerRightHUDItems.gunAmmo] = m_ammoCount;
        m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.gunAmmo] = false;

        m_lowerRightHUDImages[(int)eLowerRightHUDItems.chloroform] = m_chloroformCount.GetComponentInChildren<Image>();
        m_lowerRightHUDTexts[(int)eLowerRightHUDItems.chloroform] = m_chloroformCount;
        m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.chloroform] = false;

        m_lowerRightHUDImages[(int)eLowerRightHUDItems.costume] = m_currentCostumeIcon;
        m_lowerRightHUDTexts[(int)eLowerRightHUDItems.costume] = null;
        m_lowerRightHUDItemVisible[(int)eLowerRightHUDItems.costume] = false;
    }

    /// <summary>
    /// When m_tobiiManager enables the clean UI and has a recent gaze sample, each lower panel
    /// fades in while the gaze is in its corner and fades out otherwise. Lower-left means x below
    /// 20% of Screen.width and y below 25% of Screen.height: on 1920 by 1080, a gaze at (300, 200)
    /// qualifies, since 300 &lt; 384 and 200 &lt; 270. After that, any running fade advances,
    /// fade-out before fade-in.
    /// </summary>
    private void UpdateHUDFading()
    {
        if (m_tobiiManager.DoTobiiCleanUI())
        {
            float xPercentLeft = 0.20f;
            float yPercentTop = 0.25f;

            float xPercentRight = 0.8f;
            float yPercentRight = 0.25f;

            if (m_tobiiManager.IsRecent())
            {
                Vector2 gazePoint = m_tobiiManager.GetGazePointScreen();

                bool isLower = false;
                if (gazePoint.x < Screen.width * xPercentLeft && gazePoint.y < Screen.height * yPercentTop)
                {
                    isLower = true;
                }

                if (isLower)
                {
                    StartFadeInLowerLeft();
                }
                else
                {
                    StartFadeOutLowerLeft();
                }

                bool isLowerRight = false;
                if (gazePoint.x > Screen.width * xPercentRight && gazePoint.y < Screen.height * yPercentRight)
                {
                    isLowerRight = true;
                }

                if (isLowerRight)
                {
                    StartFadeInLowerRight();
                }
                else
                {
                    StartFadeOutLowerRight();
                }
            }
        }

        if (m_lowerLeftUIStartFadeOutTime != -1)
        {
            FadeOutLowerLeftUpdate();
        }
        else if (m_lowerLeftUIStartFadeInTime != -1)
        {
            FadeInLowerLeftUpdate();
        }

        if (m_lowerRightUIStartFadeOutTime != -1)
        {
            FadeOutLowerRightUpdate();
        }
        else if (m_lowerRightUIStartFadeInTime != -1)
        {
            FadeInLowerRightUpdate();
        }
    }

    /// <summary>
    /// Flips both panels: each one fades out if it is faded in, and fades in otherwise.
    /// </summary>
    public void ToggleLowerLeftFadeOut()
    {
        if ( m_lowerLeftFadedIn)
        {
            StartFadeOutLowerLeft();
        }
        else
        {
            StartFadeInLowerLeft();
        }

        if ( m_lowerRightFadedIn)
        {
            StartFadeOutLowerRight();
        }
        else
        {
            StartFadeInLowerRight();
        }
    }

    /// <summary>
    /// Starts only from the faded-in state and not while a fade-out already runs, so repeated calls
    /// keep the first start time.
    /// </summary>
    public void StartFadeOutLowerLeft()
    {
        if (m_lowerLeftFadedIn && m_lowerLeftUIStartFadeOutTime == -1)
        {
            m_lowerLeftUIStartFadeOutTime = m_clock.time;
        }
    }

    public void StartFadeInLowerLeft()
    {
        if (!m_lowerLeftFadedIn && m_lowerLeftUIStartFadeInTime == -1)
        {
            m_lowerLeftUIStartFadeInTime = m_clock.time;
        }
    }

    public void StartFadeOutLowerRight()
    {
        if (m_lowerRightFadedIn && m_lowerRightUIStartFadeOutTime == -1)
        {
            m_lowerRightUIStartFadeOutTime = m_clock.time;
        }
    }

    public void StartFadeInLowerRight()
    {
        if (!m_lowerRightFadedIn && m_lowerRightUIStartFadeInTime == -1)
        {
            m_lowerRightUIStartFadeInTime = m_clock.time;
        }
    }

    private void FadeOutLowerLeftUpdate()
    {
        m_lowerLeftFadedIn = !FadeOutUIElementsUpdate(m_lowerLeftHUDImages, null, m_lowerLeftHUDItemVisible, ref m_lowerLeftUIStartFadeOutTime);
    }

    private void FadeInLowerLeftUpdate()
    {
        m_lowerLeftFadedIn = FadeInUIElementsUpdate(m_lowerLeftHUDImages, null, m_lowerLeftHUDItemVisible, ref m_lowerLeftUIStartFadeInTime);
    }
    
    private void FadeOutLowerRightUpdate()
    {
        m_lowerRightFadedIn = !FadeOutUIElementsUpdate(m_lowerRightHUDImages, m_lowerRightHUDTexts, m_lowerRightHUDItemVisible, ref m_lowerRightUIStartFadeOutTime);
    }

    private void FadeInLowerRightUpdate()
    {
        m_lowerRightFadedIn = FadeInUIElementsUpdate(m_lowerRightHUDImages, m_lowerRightHUDTexts, m_lowerRightHUDItemVisible, ref m_lowerRightUIStartFadeInTime);
    }

    private void SetImageAlpha(Image theImage, float alpha)
    {
        Color curCol = theImage.color;
        curCol.a = alpha;
        theImage.color = curCol;
    }

    private void SetTextAlpha(Text theText, float alpha)
    {
        if (theText != null)
        {
            Color curCol = theText.color;
            curCol.a = alpha;
            theText.color = curCol;
        }
    }

    /// <summary>
    /// Alpha falls linearly from 1 over m_UIFadeOutTime and stops at m_UIFadeMinimumAlpha. Reaching
    /// that floor ends the fade: fadeTime goes back to -1 and the method returns true. Example with
    /// 0.3 s and a floor of 0.1: 0.15 s in the alpha is 0.5, and from 0.27 s it is 0.1 and the fade
    /// completes. Only slots flagged visible are touched.
    /// </summary>
    private bool FadeOutUIElementsUpdate(Image[] images, Text[] texts, bool[] status, ref float fadeTime)
    {
        float lerpVal = 1.0f - (m_clock.time - fadeTime) / m_UIFadeOutTime;
        lerpVal = Mathf.Max(m_UIFadeMinimumAlpha, lerpVal);

        for (int i = 0; i < images.Length; i++)
        {
            if (status[i])
            {
                SetImageAlpha(images[i], lerpVal);
                if (texts != null && texts[i] != null)
                {
                    SetTextAlpha(texts[i], lerpVal);
                }
            }
        }

        bool doneFading = false;
        if (lerpVal <= m_UIFadeMinimumAlpha)
        {
            fadeTime = -1;
            doneFading = true;
        }

        return doneFading;
    }

    /// <summary>
    /// Alpha rises linearly over m_UIFadeInTime, is never set below the floor, and the fade reports
    /// completion once the value reaches 1. Example with 0.1 s: 0.05 s in the alpha is 0.5, and at
    /// 0.1 s or later the fade completes.
    /// </summary>
    private bool FadeInUIElementsUpdate(Image[] images, Text[] texts, bool[] status, ref float fadeTime)
    {
        float lerpVal = (m_clock.time - fadeTime) / m_UIFadeInTime;
        lerpVal = Mathf.Max(m_UIFadeMinimumAlpha, lerpVal);

        for (int i = 0; i < images.Length; i++)
        {
            if (status[i])
            {
                SetImageAlpha(images[i], lerpVal);
                if (texts != null && texts[i] != null)
                {
                    SetTextAlpha(texts[i], lerpVal);
                }
            }
        }

        bool doneFading = false;
        if (lerpVal >= 1.0f)
        {
            fadeTime = -1;
            doneFading = true;
        }

        return doneFading;
    }

    /// <summary>
    /// Undoes HideAllHUD: clears m_hideHUD and shows the health bar and equipped items. The
    /// countdown, conversation portrait, informational text, chapter title and subtitle come back
    /// only where their flag or timer says they are still due.
    /// </summary>
    public void ShowHUD()
	{
		m_hideHUD = false;
		m_healthSlider.gameObject.SetActive(true);
		UpdateEquippedItemHUDVisibility();

        if (m_countdownTimerActive)
        {
            m_countdownTimer.gameObject.SetActive(true);
        }

        if (m_conversationHeadActive)
        {
            ShowConversationHead();
        }

        if (m_informationalTextTimer - m_clock.time > 0.0f)
        {
            ShowInformationalText();
        }

        if (m_chapterTitleTimer - m_clock.time > 0.0f)
        {
            ShowChapterTitle();
        }

        CheckShowSubtitle();
	}

	/// <summary>
	/// Update calls this every frame while the HUD is hidden or disabled, passing hideNotes false
	/// so an open note or map stays up. HideTrunkText(false) keeps it from re-showing subtitles.
	/// Timers are left alone, so ShowHUD can restore timed text.
	/// </summary>
	public void HideAllHUD(bool hideNotes = true)
	{
		m_hideHUD = true;
		if ( hideNotes )
		{
		    HideNotes();
		    HideMap();
        }
		HideAllTutorialText();
		HideAllPickupText();
		HideTrunkText(false);
		HideReticle();
		m_healthSlider.gameObject.SetActive(false);
		m_ammoCount.gameObject.SetActive(false);
        m_countdownTimer.gameObject.SetActive(false);
        HideInformationalText();
        HideChapterTitle();
		
        HideSubtitle();
        HideConversationHead();
	}

	/// <summary>
	/// Builds a rectangle from the transform's world position and its rect size times lossy scale,
	/// offset by the pivot. Example: pivot (0.5, 0.5) and size 200 by 50 at (400, 300) give x 300,
	/// y 275, width 200, height 50.
	/// </summary>
	public Rect RectTransformToScreenSpace(RectTransform rectTransform)
	{
		Vector2 size = Vector2.Scale(rectTransform.rect.size, rectTransform.lossyScale);
		Rect rect = new Rect(rectTransform.position.x, rectTransform.position.y, size.x, size.y);
		rect.x -= (rectTransform.pivot.x * size.x);
		rect.y -= ((1.0f - rectTransform.pivot.y) * size.y);
		return rect;
	}

	/// <summary>
	/// Smallest rectangle covering both: (0, 0, 10, 10) and (5, 5, 10, 10) give (0, 0, 15, 15).
	/// </summary>
	public Rect CombineRects(Rect rect1, Rect rect2)
	{
		Rect newRect = new Rect(Mathf.Min(rect1.x, rect2.x), Mathf.Min(rect1.y, rect2.y), 0, 0);
		newRect.width = Mathf.Max(rect1.x + rect1.width, rect2.x + rect2.width) - newRect.x;
		newRect.height = Mathf.Max(rect1.y + rect1.height, rect2.y + rect2.height) - newRect.y;
		return newRect;
	}

	public bool AnyInventoryOpen()
	{
		return ( m_inventoryState == eInvState.NoteInventory || m_inventoryState == eInvState.UseableInventory || m_inventoryState == eInvState.InventorySwap);
	}

    public bool MapOrNoteViewOpen()
    {
        return (m_inventoryState == eInvState.MapView || m_inventoryState == eInvState.NoteView );
    }

	/// <summary>
	/// In a list view the system cursor is shown. Hovering over or clicking a row selects it, a
	/// click can use the item or open the note, and clicking an arrow scrolls. Otherwise, in aim
	/// mode or with a mouse, the system cursor is hidden and an image cursor moves to the projected
	/// aim point. In all other cases both image cursors are hidden.
	/// </summary>
	public void UpdateMouseCursor()
	{
        if (AnyInventoryOpen())
        {
            Cursor.visible = true;
            m_nonAimCursor.gameObject.SetActive(false);

            Vector2 currentMousePosition = (Vector2)Input.mousePosition;
            Vector2 mouseDelta = m_previousMousePosition - currentMousePosition;
            bool mouseMove = mouseDelta.x != 0 || mouseDelta.y != 0;

            m_previousMousePosition = currentMousePosition;
            bool mousePress = Input.GetMouseButtonDown(0);
            // The click is read first; then Unity's input axes and buttons are zeroed for this
            // frame, so scripts reading Input afterwards see nothing.
            Input.ResetInputAxes();

            if (mouseMove || mousePress)
            {
                for (int i = 0; i < m_useableInventoryElementText.Length; i++)
                {
                    if (m_useableInventoryElementText[i].gameObject.activeSelf)
                    {
                        Rect rect = RectTransformToScreenSpace(m_useableInventoryElementText[i].rectTransform);
                        rect = CombineRects(rect, RectTransformToScreenSpace(m_useableInventoryElementImage[i].rectTransform));
                        if (rect.Contains(currentMousePosition))
                        {
                            if (m_inventoryState == eInvState.UseableInventory || m_inventoryState == eInvState.InventorySwap)
                            {
                                // Row i maps to list entry FirstDisplayed + i. The redraw passes
                                // true, so the list does not scroll under the pointer.
                                int selection = m_currentUseableFirstDisplayed + i;
                                if (m_currentUseableSelection != selection)
                                {
                                    m_currentUseableSelection = selection;
                                    PlayHUDSoundInventorySelect();
                                    RedrawUseableInventory(true);
                                }
                                // A click acts only when the selected item reports IsUseableNow,
                                // the same check the use key makes in Update.
                                if (mousePress && CurrentUseableIsUseableNow())
                                {
                                    UseCurrentUseable();
                                    RedrawUseableInventory(false);
                                }
                            }
                            else
                            {
                                int selection = m_currentNoteFirstDisplayed + i;
                                if (m_currentNoteSelection != selection)
                                {
                                    m_currentNoteSelection = selection;
                                    PlayHUDSoundInventorySelect();
                                    RedrawNoteMenu(true);
                                }
                                // Any click on a note row opens it; the selection has already
                                // moved to that row above.
                                if (mousePress)
                                {
                                    ShowNote();
                                }
                            }
                        }
                    }
                }
            }

            if (m_inventoryUpElement.gameObject.activeSelf)
            {
                Rect rect = RectTransformToScreenSpace(m_inventoryUpElement.rectTransform);
                if (rect.Contains(currentMousePosition))
                {
                    m_inventoryUpElement.color = m_inventoryArrowColorSelected;
                    if (mousePress)
                    {
                        if (m_inventoryState == eInvState.UseableInventory || m_inventoryState == eInvState.InventorySwap)
                        {
                            ScrollInventorySelection(true);
                        }
                        else
                        {
                            // The note arrows move the visible window without changing the
                            // selection, while the item arrows move the selection.
                            m_currentNoteFirstDisplayed--;
                            RedrawNoteMenu(true);
                        }
                    }
                }
                else
                {
                    m_inventoryUpElement.color = m_inventoryArrowColorUnselected;
                }
            }

            if (m_inventoryDownElement.gameObject.activeSelf)
            {
                Rect rect = RectTransformToScreenSpace(m_inventoryDownElement.rectTransform);
                if (rect.Contains(currentMousePosition))
                {
                    m_inventoryDownElement.color = m_inventoryArrowColorSelected;
                    if (mousePress)
                    {
                        if (m_inventoryState == eInvState.UseableInventory || m_inventoryState == eInvState.InventorySwap)
                        {
                            ScrollInventorySelection(false);
                        }
                        else
                        {
                            m_currentNoteFirstDisplayed++;
                            RedrawNoteMenu(true);
                        }
                    }
                }
                else
                {
                    m_inventoryDownElement.color = m_inventoryArrowColorUnselected;
                }
            }
        }
        else if ((m_gameInput.m_aimMode || m_gameInput.UsingAMouse() ))
		{
			Cursor.visible = false;

            Image cursorToUse = m_nonAimCursor;
            // The reticle is used only when aiming with a gun equipped; otherwise the plain cursor
            // is drawn.
            if (m_gameInput.m_aimMode && m_playerInventory.HasGunEquipped())
            {
                cursorToUse = m_aimReticleCursor;
                m_nonAimCursor.gameObject.SetActive(false);
            }
            else
            {
                m_aimReticleCursor.gameObject.SetActive(false);
            }

            Vector3 targetAimPos = Vector3.zero;
            if (m_gameInput.m_aimingController)
            {
                if (m_playerInventory.HasGunEquipped())
                {
                    // With a controller and a gun, the aim point is where the shot lands if it
                    // reaches an enemy core. Otherwise it is a point one orbit radius ahead of the
                    // gun's shoot origin. The cursor colour and the lock stamps follow this
                    // choice.
                    GameObject shotImpactObject = m_playerCore.ShotImpactObject(out targetAimPos, m_playerCore.m_reticleOrbitRadius, 0.0f, true);

                    if (shotImpactObject == null || shotImpactObject.GetComponent<BTEnemyCore>() == null )
                    {
                        targetAimPos = m_playerInventory.mv_myGun.GetShootOrigin() + m_playerCore.transform.forward * m_playerCore.m_reticleOrbitRadius;
                        if (m_timeAimLocked == -1)
                        {
                            m_timeAimLocked = m_clock.time;
                            m_timeAimNotLocked = -1;
                        }

                        cursorToUse.color = m_aimNoLockColour;
                    }
                    else
                    {
                        if (m_timeAimNotLocked == -1)
                        {
                            m_timeAimNotLocked = m_clock.time;
                            m_timeAimLocked = -1;
                        }

                        cursorToUse.color = m_aimLockColour;
                    }
                }
                else
                {
                    targetAimPos = m_playerCore.transform.position + m_playerCore.transform.forward * m_playerCore.m_reticleOrbitRadius;
                    cursorToUse.color = m_aimNoLockColour;
                }
            }
			else
			{
				targetAimPos = m_gameInput.m_analogAimPos;
                cursorToUse.color = m_aimNoLockColour;
			}

			// The aim point is projected to viewport coordinates and recentred on the canvas:
			// viewport (0.75, 0.5) on a 1920 by 1080 canvas becomes (480, 0).
			RectTransform canvasRect = GetComponent<RectTransform>();
			Vector2 viewportSizeRatioTarget = m_cameraMain.WorldToViewportPoint(targetAimPos);
			Vector2 aimWorldPoint = new Vector2((viewportSizeRatioTarget.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f),
                                                (viewportSizeRatioTarget.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));

            Vector2 targetPos;
            float lerpVal = 1.0f;
            // For a short time after a lock change, the cursor eases from its current position
            // toward the target by the elapsed fraction of the lock time each frame; after that it
            // snaps to the target. Example with 0.2 s: 0.1 s after the change, the cursor covers
            // half of the remaining distance that frame.
            float lockedToUse = m_tobiiManager.DoTobiiAiming() ? m_aimLockLerpTimeTobii : m_aimLockLerpTime;
            if (m_timeAimLocked != -1)
            {
                lerpVal = Mathf.Min( 1.0f, (m_clock.time -  m_timeAimLocked)/lockedToUse);
            }
            else if (m_timeAimNotLocked != -1)
            {
                lerpVal = Mathf.Min(1.0f, (m_clock.time - m_timeAimNotLocked) / lockedToUse);
            }

            if (lerpVal < 1.0f)
            {
                targetPos = new Vector2(Mathf.Lerp(cursorToUse.rectTransform.anchoredPosition.x, aimWorldPoint.x, lerpVal),
                                                    Mathf.Lerp(cursorToUse.rectTransform.anchoredPosition.y, aimWorldPoint.y, lerpVal));
            }
            else
            {
                targetPos = aimWorldPoint;
            }

            cursorToUse.rectTransform.anchoredPosition = targetPos;

            if (!m_debugCheats.m_debugDisableHUD)
            {
                cursorToUse.gameObject.SetActive(true);
            }
        }
		else
		{
			Cursor.visible = false;

            HideReticle();
        }
	}

	/// <summary>
	/// Also starts the tutorial reminder timer. Nothing happens when the HUD is debug-disabled, so
	/// m_hideHUD keeps its value then.
	/// </summary>
	public void GameStartShowHUD()
	{
		if ( !m_debugCheats.m_debugDisableHUD )
		{
			m_healthSlider.gameObject.SetActive(true);
			UpdateEquippedItemHUDVisibility();
			m_tutorialTextManager.StartTimer();
            m_hideHUD = false;
		}
	}

	/// <summary>
	/// Pauses the world, shows the dark backdrop and hides timed text. The timers keep running, so
	/// UnpauseAllInventoryView can re-show whatever is still due.
	/// </summary>
	private void PauseForAllInventoryView()
	{
		m_centralManager.PauseGameWorld();
		m_noteDarkBackground.gameObject.SetActive(true);
		mv_inventoryLastActive = m_clock.time;
        HideInformationalText();
        HideChapterTitle();
        HideSubtitle();
	}

	/// <summary>
	/// Runs on every close call even when nothing was open, so it always unpauses the world.
	/// Callers that switch views rely on the following open call, or on Update's re-pause, to pause
	/// again.
	/// </summary>
	private void UnpauseAllInventoryView()
	{
		m_centralManager.UnpauseGameWorld();
		m_noteDarkBackground.gameObject.SetActive(false);
		mv_inventoryLastActive = m_clock.time;

        if (m_informationalTextTimer - m_clock.time > 0.0f)
        {
            ShowInformationalText();
        }

        if (m_chapterTitleTimer - m_clock.time > 0.0f)
        {
            ShowChapterTitle();
        }

        CheckShowSubtitle();
    }
	
	/// <summary>
	/// Per-frame driver. It expires timed elements, advances fades and the health flash, rebuilds
	/// prompts and the cursor, then handles input for the open view, followed by the note, map and
	/// item toggle keys.
	/// </summary>
	private void Update ()
	{
		if ( m_debugCheats.m_debugDisableHUD || m_hideHUD )
		{
			// hideNotes is false, so a note or map opened while the HUD is hidden stays visible.
			HideAllHUD(false);
		}

        UpdateHealthFlash ();
        UpdateHUDFading();

        // All pickup lines hide together once the shared timer passes.
        if (ItemPickupTextVisible() && m_pickupTextTimer - m_clock.time < 0.0f)
        {
            HideAllPickupText();
        }

        // While any view is open, the pause is requested again whenever the clock's timeScale is
        // not zero, for example after a close call unpaused the world during a switch between
        // views.
        if ( m_inventoryState != eInvState.Closed && m_clock.timeScale != 0.0f)
		{
			PauseForAllInventoryView();
		}
		
		UpdateHelpTextPrompt();

        if (!m_debugCheats.m_debugDisableHUD && !m_hideHUD)
        {
            HandleTutorialText();
        }

        if (!m_hideHUD)
        {
            UpdateMouseCursor();
        }
		
		if ( InformationalTextVisible() && m_informationalTextTimer - m_clock.time < 0.0f )
		{
			HideInformationalText();
        }

        if (ChapterTitleVisible() && m_chapterTitleTimer - m_clock.time < 0.0f)
        {
            HideChapterTitle();
        }

        // An expired subtitle advances to the next queued piece and hides only when none is left.
        if (SubtitleVisible() && m_subtitleTimer - m_clock.time < 0.0f )
        {
            if (!ShowNextSubtitleFromTags())
            {
                HideSubtitle();
            }
        }

        // The pause menu opens only when no view is open and a UIController exists.
        if ( m_gameInput.m_actionSet.pauseGame.WasPressed && m_inventoryState == eInvState.Closed && m_UIController != null )
		{
			m_UIController.ShowUI( true );
		}

        HandleTrunkText();

		//Handle Inventory
		bool keyPressed = false;
		// While a view is open, gameplay actions are cleared each frame so they do not fire behind
		// the menu.
		if ( m_inventoryState != eInvState.Closed )
		{
			m_gameInput.m_actionSet.actionGeneral.ClearInputState();
			m_gameInput.m_actionSet.visionMode.ClearInputState();
			m_gameInput.m_actionSet.nonLethalActionKeyboard.ClearInputState();
            m_gameInput.m_actionSet.nonLethalActionController.ClearInputState();
            // The use key depends on the view. In the note list it opens the selected note, or
            // closes an empty list. In map view it closes the map. In note view it returns to the
            // list, or closes fully for a forced note. In the item list it uses the item and
            // closes only on success. In swap mode it swaps with the trunk slot and closes.
            if (m_gameInput.m_actionSet.inventoryUse.WasPressed )
			{
                keyPressed = true;
				if ( m_inventoryState == eInvState.NoteInventory )
				{
					if ( m_playerInventory.HasNotes() )
					{
						ShowNote();
					}
					else
					{
                        CloseNoteMenu();
                    }
				}
                else if (m_inventoryState == eInvState.MapView)
                {
                    CloseMap();
                }
				else if ( m_inventoryState == eInvState.NoteView )
				{
					HideNotes();
					if ( m_noteForced )
					{
						CloseNoteMenu();
					}
					else
					{
						OpenNoteMenu();
					}
				}
				else if ( m_inventoryState == eInvState.UseableInventory )
				{
					bool didIt;
					
					if ( CurrentUseableIsUseableNow() )
					{
						didIt = UseCurrentUseable();
					}
					else
					{
						didIt = false;
					}
					
					if ( didIt )
					{
						CloseUseableInventoryMenu();
					}
					else
					{
						RedrawUseableInventory(false);
					}
				}
                else if (m_inventoryState == eInvState.InventorySwap)
                {
                    SwapCurrentUseable();
                    EatSomeCommandsWhenTransitioningGameToInventory();
                    CloseUseableInventoryMenu();
                }
            }
			else if ( m_gameInput.m_actionSet.inventoryClose.WasPressed)
			{
                keyPressed = true;
                EatSomeCommandsWhenTransitioningGameToInventory();
                // Cancelling a swap also tells the current trunk to cancel; from any other view,
                // every view is closed.
                if (m_inventoryState == eInvState.InventorySwap)
                {
                    CloseUseableInventoryMenu();
                    m_playerCore.m_currentTrunk.CancelSwapTrunkObject();
                }
                else
                {
                    CloseNoteMenu();
                    CloseUseableInventoryMenu();
                    HideNotes();
                    CloseMap();
                }
			}
			else if ( m_inventoryState == eInvState.NoteInventory || m_inventoryState == eInvState.UseableInventory || m_inventoryState == eInvState.InventorySwap)
			{
				// Scroll input combines the up and down actions, the mouse wheel and the stick.
				bool scrollUp = m_gameInput.m_actionSet.inventoryUp.WasPressed || Input.mouseScrollDelta.y > 0 ;
				bool scrolldown = m_gameInput.m_actionSet.inventoryDown.WasPressed ||Input.mouseScrollDelta.y < 0 ;

                // The stick is edge-triggered. A scroll fires only on the frame movedInventory
                // first passes 0.5 in a direction, as tracked in m_inventoryJoystickUpDown.
                // Holding the stick gives one step, and it must come back within plus or minus 0.5
                // before the next one.
                float movedInventory = -m_gameInput.m_actionSet.moveInventory.Y;
				if ( movedInventory > .5f )
				{
					if ( m_inventoryJoystickUpDown != 1 )
					{
						scrollUp = true;
					}
					
					m_inventoryJoystickUpDown = 1;
				}
				else if ( movedInventory < -.5f )
				{
					if ( m_inventoryJoystickUpDown != -1 )
					{
						scrolldown = true;
					}
					
					m_inventoryJoystickUpDown = -1;
				}
				else
				{
					m_inventoryJoystickUpDown = 0;
				}
				
				if (scrollUp || scrolldown )
				{
                    keyPressed = true;

                    if (m_inventoryState == eInvState.NoteInventory)
					{
						if ( scrollUp && m_currentNoteSelection > 0)
						{
							m_currentNoteSelection--;
							PlayHUDSoundInventorySelect();
						}
						else if ( scrolldown && m_currentNoteSelection < m_playerInventory.mv_currentNotes.Count - 1)
						{
							m_currentNoteSelection++;
							PlayHUDSoundInventorySelect();
						}
						else
						{
							PlayHUDSoundInventoryCantScroll();
						}
					
						// The redraw uses keyboard scrolling rules, so the window follows the
						// selection.
						RedrawNoteMenu();
					}
					else if ( m_inventoryState == eInvState.UseableInventory || m_inventoryState == eInvState.InventorySwap)
					{
						ScrollInventorySelection(scrollUp);
                    }
				}
			}
		}

		bool mousePress = false;

        // In note view, a left click counts as a press of the note key.
        if (Input.GetMouseButtonDown(0) && m_inventoryState == eInvState.NoteView)
        {
            mousePress = true;
        }

        // && binds tighter than ||, so a click in note view enters even when a key was handled
        // above. A pickup line announcing a note, or a hidden HUD, opens the selected note
        // directly. From closed, or from note view unless a click hit a forced note, the note list
        // opens. Any other case, such as the note list itself, closes the note menu.
        if ( !keyPressed && m_gameInput.m_actionSet.noteInventoryOpen.WasPressed || mousePress)
		{
			CloseUseableInventoryMenu();
            CloseMap();
            HideNotes();

            if ( ( ItemPickupTextVisible() && m_itemPickupTextHasNote ) || (m_debugCheats.m_debugDisableHUD || m_hideHUD ))
            {
                HideAllPickupText();
                ShowNote();
            }
            else if (m_inventoryState == eInvState.Closed || (m_inventoryState == eInvState.NoteView && (!mousePress || !m_noteForced)))
            {
                HideAllPickupText();
                OpenNoteMenu();
            }
            else
            {
                CloseNoteMenu();
            }
		}

        // The map key toggles the map. Opening goes through ShowMapNow, which closes the other
        // views first.
        if (!keyPressed && m_gameInput.m_actionSet.mapViewOpen.WasPressed)
        {
            if (m_inventoryState == eInvState.MapView)
            {
                CloseMap();
            }
            else
            {
                HideAllPickupText();
                ShowMapNow();
            }
        }

        // The item key toggles the item list after closing notes and the map.
        if ( !keyPressed && m_gameInput.m_actionSet.usableInventoryOpen.WasPressed)
		{
			HideNotes();
            CloseMap();
            CloseNoteMenu();

            if ( m_inventoryState != eInvState.UseableInventory )
			{
				OpenUseableInventoryMenu();
			}
			else
			{
				CloseUseableInventoryMenu();
			}
        }
    }

	/// <summary>
	/// Moves the item selection one step within bounds, or plays the blocked sound at either end.
	/// </summary>
	private void ScrollInventorySelection(bool inventoryUp)
	{
        if (inventoryUp && m_currentUseableSelection > 0)
		{
			m_currentUseableSelection--;
			PlayHUDSoundInventorySelect();
			RedrawUseableInventory(false);
		}
		else if (!inventoryUp && m_currentUseableSelection < m_playerInventory.mv_currentUseable.Count - 1)
		{
			m_currentUseableSelection++;
			PlayHUDSoundInventorySelect();
			RedrawUseableInventory(false);
		}
		else
		{
			PlayHUDSoundInventoryCantScroll();
        }
	}

    public void ShowMapNow()
    {
        CloseUseableInventoryMenu();
        HideNotes();
        HideAllPickupText();
        OpenMap();
    }

	/// <summary>
	/// These three queries return false for an empty list or an out-of-range selection.
	/// </summary>
	private bool CurrentUseableIsUseableNow()
	{
		bool usable = false;
		if ( m_playerInventory.HasAnyUseable() && m_currentUseableSelection >= 0 && m_currentUseableSelection < m_playerInventory.mv_currentUseable.Count )
		{
			usable = m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_object.IsUseableNow();
		}
		
		return usable;
	}
	
	private bool CurrentUseableIsEquipable()
	{
		bool equipable = false;
		if ( m_playerInventory.HasAnyUseable() && m_currentUseableSelection >= 0 && m_currentUseableSelection < m_playerInventory.mv_currentUseable.Count )
		{
			equipable = m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_object.IsEquipable();
		}
		
		return equipable;
	}
	
	private bool CurrentUseableIsEquipped()
	{
		bool equipped = false;
		if ( m_playerInventory.HasAnyUseable() && m_currentUseableSelection >= 0 && m_currentUseableSelection < m_playerInventory.mv_currentUseable.Count )
		{
			equipped = m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_equipped;
		}
		
		return equipped;
	}
	
	private void InitializeUseableInventory()
	{
		m_currentUseableSelection = 0;
		m_useableInventoryElement = new InventoryElement[m_useableInventoryElementText.Length];
		InitializeInventoryElementList( m_useableInventoryElement, m_useableInventoryElementText, m_useableInventoryElementImage, m_useableInventoryEquipIcon );
	}
	
	private void InitializeEquippedInventory()
	{
		for ( int i = 0; i < m_equippedInventoryElementText.Length; i++ )
		{
			m_equippedInventoryElementText[i].gameObject.SetActive( false );
			m_equippedInventoryElementImage[i].gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Builds one InventoryElement per slot of elements, pairing the entries with the same index
	/// from the three arrays, and clears it. A length mismatch between the text and image arrays is
	/// only logged.
	/// </summary>
	private void InitializeInventoryElementList(InventoryElement[] elements, Text[] textArray, Image[] imageArray, Image[] equipIconArray)
	{
		if ( textArray.Length != imageArray.Length )
		{
			Debug.Log("Inventory has different number of text elements from image elments!");
        }

        for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = new InventoryElement();
			elements[i].m_text = textArray[i];
			elements[i].m_image = imageArray[i];
            elements[i].m_equipIcon = equipIconArray[i];
            elements[i].Clear();
		}
	}

	/// <summary>
	/// An out-of-range selection, including any selection on an empty list, resets to 0. Keyboard
	/// or pad redraws recompute the first visible row, and mouse redraws keep it. In swap mode the
	/// title names the trunk slot being swapped, and only the plain item list shows the description
	/// panel.
	/// </summary>
	private void RedrawUseableInventory(bool mouseInteraction = false)
	{
		if ( m_currentUseableSelection < 0 || m_currentUseableSelection >= m_playerInventory.mv_currentUseable.Count  )
		{
			m_currentUseableSelection = 0;
		}

		if ( !mouseInteraction )
		{
			m_currentUseableFirstDisplayed = PadOrKeyboardGetNewFirstInventoryItemDisplayed(m_currentUseableFirstDisplayed, m_currentUseableSelection, m_playerInventory.mv_currentUseable.Count);
		}

		int currentSelectionToUse = m_currentUseableSelection;
				
		DrawInventoryMenu(m_playerInventory.mv_currentUseable.Cast<InventoryObjectSlot>().ToList(), currentSelectionToUse, m_currentUseableFirstDisplayed );
		
		if ( m_inventoryState == eInvState.InventorySwap )
		{
			m_inventoryTitle.text = m_strings.INVTITLESWAP + " " + m_playerCore.m_currentTrunk.GetContentsName(m_playerCore.m_currentTrunkInventoryIndex);
		}
		else
		{
			m_inventoryTitle.text = m_strings.INVTITLEITEMS;
		}
        m_inventoryTitle.gameObject.SetActive(true);

		if ( m_inventoryState == eInvState.UseableInventory )
		{
			DisplayUseableItemDescription();
		}
	}

	/// <summary>
	/// The state is set before drawing, so DrawInventoryMenu hides the trunk panel and the
	/// description shows.
	/// </summary>
	private void OpenUseableInventoryMenu()
	{
		m_inventoryState = eInvState.UseableInventory;
		RedrawUseableInventory();
		
		m_previousMousePosition = (Vector2)Input.mousePosition;

		HideAllPickupText();
		PauseForAllInventoryView();
		PlayHUDSoundUseableInventoryOpen();
    }

    /// <summary>
    /// Clears pending presses of gameplay, menu and trunk-choice actions, so the press that changed
    /// views is not read again on either side.
    /// </summary>
    private void EatSomeCommandsWhenTransitioningGameToInventory()
    {
        m_gameInput.m_actionSet.actionGeneral.ClearInputState();
        m_gameInput.m_actionSet.visionMode.ClearInputState();
        m_gameInput.m_actionSet.nonLethalActionKeyboard.ClearInputState();
        m_gameInput.m_actionSet.nonLethalActionController.ClearInputState();
        m_gameInput.m_actionSet.sprint.ClearInputState();
        m_gameInput.m_actionSet.inventoryUse.ClearInputState();
        m_gameInput.m_actionSet.inventoryClose.ClearInputState();
        m_gameInput.m_actionSet.searchChoice0.ClearInputState();
        m_gameInput.m_actionSet.searchChoice1.ClearInputState();
        m_gameInput.m_actionSet.searchChoice2.ClearInputState();
    }

    /// <summary>
    /// The state is set before drawing, so the trunk panel stays and only its take prompts are
    /// hidden.
    /// </summary>
    public void OpenSwapInventoryMenu()
    {
        EatSomeCommandsWhenTransitioningGameToInventory();

        m_inventoryState = eInvState.InventorySwap;
        RedrawUseableInventory();

        m_previousMousePosition = (Vector2)Input.mousePosition;

        HideAllPickupText();
        PauseForAllInventoryView();
        PlayHUDSoundUseableInventoryOpen();
    }

    /// <summary>
    /// Scrolls the window so the selection keeps one row of margin at each edge, except at the ends
    /// of the list. Example with 5 rows, a window starting at 0 and 10 entries: selecting 4 moves
    /// the start to 1, so entry 4 sits on row 3; selecting 9, the last entry, moves the start to 5
    /// and shows entries 5 to 9. Moving up onto row 0 puts the selection on row 1, or row 0 for
    /// entry 0.
    /// </summary>
    private int PadOrKeyboardGetNewFirstInventoryItemDisplayed(int currentFirstDisplayed, int currentSelection, int inventoryCount)
    {
        int newFirstDisplayed = currentFirstDisplayed;

        if (currentSelection > currentFirstDisplayed + (m_useableInventoryElement.Length - 1) - 1)
        {
            if (currentSelection == inventoryCount - 1)
            {
                newFirstDisplayed = currentSelection - (m_useableInventoryElement.Length - 1);
            }
            else
            {
                newFirstDisplayed = currentSelection - (m_useableInventoryElement.Length - 2);
            }
        }
        else if (currentSelection < currentFirstDisplayed + 1 )
        {
            if (currentSelection == 0)
            {
                newFirstDisplayed = 0;
            }
            else
            {
                newFirstDisplayed = currentSelection - 1;
            }
        }

        return newFirstDisplayed;
    }

    /// <summary>
    /// Notes reuse the item rows and the window logic. The redraw also clears the pickup stack.
    /// </summary>
    private void RedrawNoteMenu(bool mouseInteraction = false)
	{
        if (!mouseInteraction)
        {
            m_currentNoteFirstDisplayed = PadOrKeyboardGetNewFirstInventoryItemDisplayed(m_currentNoteFirstDisplayed, m_currentNoteSelection, m_playerInventory.mv_currentNotes.Count);
        }

        DrawInventoryMenu(m_playerInventory.mv_currentNotes.Cast<InventoryObjectSlot>().ToList(), m_currentNoteSelection, m_currentNoteFirstDisplayed);

		m_inventoryTitle.text = m_strings.NOTES;
        m_inventoryTitle.gameObject.SetActive(true);

        HideAllPickupText();
	}

	/// <summary>
	/// Draws the list before switching the state to NoteInventory, then pauses and plays the open
	/// sound.
	/// </summary>
	private void OpenNoteMenu()
	{
		RedrawNoteMenu();
		
		m_previousMousePosition = (Vector2)Input.mousePosition;
		
		m_inventoryState = eInvState.NoteInventory;
		PauseForAllInventoryView();
		PlayHUDSoundNoteInventoryOpen();
	}

    /// <summary>
    /// Turns a world object's position, shifted by positionOffset on x and z, into a screen
    /// position on the map. m_centralManager gives the fraction across the map, which is
    /// interpolated between the m_mapTopLeft and m_mapBottomRight positions. Example: corners at x
    /// 100 and 900 with a fraction of 0.25 give x 300.
    /// </summary>
    public Vector3 PositionMapElement(MapPickup mapToUse, GameObject targetObject, Vector2 positionOffset)
    {
		float percentX, percentZ;
		Vector3 worldPos = targetObject.transform.position;
        worldPos.x += positionOffset.x;
        worldPos.z += positionOffset.y;

        m_centralManager.GetMapPercentages( mapToUse, worldPos, out percentX, out percentZ);

        float screenXPos = m_mapTopLeft.transform.position.x + (m_mapBottomRight.transform.position.x - m_mapTopLeft.transform.position.x) * percentX;
        float screenZPos = m_mapTopLeft.transform.position.y + (m_mapBottomRight.transform.position.y - m_mapTopLeft.transform.position.y) * percentZ;

        Vector3 targetMap = new Vector3(screenXPos, screenZPos, 0);

        return targetMap;
    }

	/// <summary>
	/// Picks the map for the player's current quadrant, falling back to mv_currentMap when that
	/// quadrant has none. It then places the player marker, the optional highlight marker and every
	/// tracked marker. Without a map or map image, only the state change, the tutorial manager's
	/// looked-at-map call, the pause and the sound happen.
	/// </summary>
	private void OpenMap()
	{
		m_inventoryState = eInvState.MapView;

        //Eat command so it doesn't enter during map
        m_gameInput.m_actionSet.inventoryUse.ClearInputState();
        
        if ( m_mainMapElement != null && m_playerInventory.mv_currentMap != null )
		{
            eMapQuadrants playerQuandrant = m_centralManager.FindCurrentPlayerQuadrant();
            MapPickup mapToUse = null;

            switch ( playerQuandrant )
            {
                case eMapQuadrants.UpperLeft:
                    mapToUse = m_playerInventory.mv_currentMapUpperLeft;
                    break;
                case eMapQuadrants.UpperRight:
                    mapToUse = m_playerInventory.mv_currentMapUpperRight;
                    break;
                case eMapQuadrants.LowerLeft:
                    mapToUse = m_playerInventory.mv_currentMapLowerLeft;
                    break;
                case eMapQuadrants.LowerRight:
                    mapToUse = m_playerInventory.mv_currentMapLowerRight;
                    break;
            }

            if (mapToUse == null)
            {
                mapToUse = m_playerInventory.mv_currentMap;
            }

			m_mainMapElement.sprite = mapToUse.m_mapSprite;
            m_mainMapElement.gameObject.SetActive(true);
            m_mapBackgroundElement.gameObject.SetActive(true);

            Vector2 offset = new Vector2(0, 0);

            m_mapPlayerMarker.transform.position = PositionMapElement(mapToUse, m_player, offset);
            m_mapPlayerMarker.gameObject.SetActive(true);

            if (m_currentMapHighlightQuadrant != eMapQuadrants.None)
            {
                float percentX, percentZ;
                m_centralManager.GetMainMapHighlightPercentage(m_currentMapHighlightQuadrant, out percentX, out percentZ);

                float screenXPos = m_mapTopLeft.transform.position.x + (m_mapBottomRight.transform.position.x - m_mapTopLeft.transform.position.x) * percentX;
                float screenZPos = m_mapTopLeft.transform.position.y + (m_mapBottomRight.transform.position.y - m_mapTopLeft.transform.position.y) * percentZ;

                Vector3 targetMap = new Vector3(screenXPos, screenZPos, 0);

                m_mapAreaMarker.transform.position = targetMap;
                m_mapAreaMarkerText.transform.position = m_mapAreaMarker.transform.position;

                m_mapAreaMarker.gameObject.SetActive(true);
                m_mapAreaMarkerText.gameObject.SetActive(true);
            }
            else
            {
                m_mapAreaMarker.gameObject.SetActive(false);
                m_mapAreaMarkerText.gameObject.SetActive(false);
            }

            for ( int i = 0; i < m_mapMarkerGUIs.Count; i++ )
			{
				m_mapMarkerGUIs[i].ShowMarker( mapToUse );
			}

			ShowMapObjectiveText();
		}

        m_tutorialTextManager.PlayerHasLookedAtMap();

        PauseForAllInventoryView();
		PlayHUDSoundMapOpen();
	}

	public void HideMap()
	{
		m_mainMapElement.gameObject.SetActive(false);
        m_mapBackgroundElement.gameObject.SetActive(false);

        m_mapPlayerMarker.gameObject.SetActive(false);
		m_mapAreaMarker.gameObject.SetActive(false);
		m_mapAreaMarkerText.gameObject.SetActive(false);
		m_mapObjectiveMarker.gameObject.SetActive(false);
		m_mapObjectiveMarkerText.gameObject.SetActive(false);
		for ( int i = 0; i < m_mapMarkerGUIs.Count; i++ )
		{
			m_mapMarkerGUIs[i].HideMarker();
		}

		m_mapTopLeft.gameObject.SetActive(false);
		m_mapBottomRight.gameObject.SetActive(false);

		HideMapObjectiveText();
	}

	/// <summary>
	/// Clones the objective marker, or the area marker for big and quadrant sizes (big at half
	/// scale), as an image and a text. It tints the clone, optionally uses the X sprite, and
	/// registers a MapMarkerGUI. If the object is already tracked, an existing marker whose size
	/// does not compare greater blocks the new one. A greater existing marker is removed from the
	/// list, and the new one is still added while false is returned.
	/// </summary>
	public bool AddMapMarker(GameObject toFollow, string myString, Color? requestedColor = null, bool makeItAnX = false, eMapMarkerSize mapMarkerSize = eMapMarkerSize.small, bool randomizePosition = false, bool removeExistingSameColor = false, Vector2? offsetPosition = null )
	{
		bool added = true;
		Color markerColor;

		if ( requestedColor == null )
		{
			markerColor = m_otherMarkerColor;
		}
		else
		{
			markerColor = (Color)requestedColor;
		}

		if ( removeExistingSameColor )
		{
			RemoveMapMarkersOfColor( markerColor );
		}

		bool removeCurExisting = false;
		if ( toFollow != null )
		{
			for ( int i = 0; i < m_mapMarkerGUIs.Count; i++ )
			{
				if ( m_mapMarkerGUIs[i].m_trackedObjectInWorld == toFollow  )
				{
					if ( m_mapMarkerGUIs[i].m_markerSize > mapMarkerSize )
					{
						m_mapMarkerGUIs.RemoveAt(i);
						added = false;
					}
					else
					{
						removeCurExisting = true;
					}
					break;
				}
			}
		}

		if ( !removeCurExisting )
		{
			Image markerImage = m_mapObjectiveMarker;
			Text markerText = m_mapObjectiveMarkerText;
			float reductionAmount = 1.0f;

			if ( mapMarkerSize == eMapMarkerSize.big )
			{
				markerImage = m_mapAreaMarker;
				markerText = m_mapAreaMarkerText;
				reductionAmount = 0.5f;
			}
			else if ( mapMarkerSize == eMapMarkerSize.quadrant )
			{
				markerImage = m_mapAreaMarker;
				markerText = m_mapAreaMarkerText;
				reductionAmount = 1.0f;
			}

			Image markerTrans = (Image)Instantiate(markerImage, markerImage.transform.position, markerImage.transform.rotation);
			markerTrans.transform.SetParent(markerImage.transform.parent, false);
			markerTrans.transform.localScale *= reductionAmount;
            if (makeItAnX)
            {
                markerTrans.sprite = m_mapXSprite;
            }

			markerTrans.color = markerColor;

			Text textTrans = (Text)Instantiate(markerText, markerText.transform.position, markerText.transform.rotation);
			textTrans.transform.SetParent(markerText.transform.parent, false);
			textTrans.transform.localScale *= reductionAmount;

			Vector2 posOffset = new Vector2(0, 0);

			// The random offset is drawn within plus or minus the randomize distance on x and z,
			// so toFollow must not be null here. It is then pulled back to stay at least that
			// distance inside the main anchor bounds: x between the anchor and its lower-right
			// marker, z between the lower-right marker and the anchor.
			if ( randomizePosition )
			{
				posOffset.x = RandomPP.Range(-m_mapObjectiveMarkerRandomizeDistance, +m_mapObjectiveMarkerRandomizeDistance);
				posOffset.y = RandomPP.Range(-m_mapObjectiveMarkerRandomizeDistance, +m_mapObjectiveMarkerRandomizeDistance);

				Vector2 itemPos = new Vector2(toFollow.transform.position.x, toFollow.transform.position.z);
				float radToUse = m_mapObjectiveMarkerRandomizeDistance;
				
				if ( itemPos.x + posOffset.x + radToUse > m_centralManager.m_mapAnchorMain.m_lowerRightMarker.transform.position.x )
				{
					posOffset.x = m_centralManager.m_mapAnchorMain.m_lowerRightMarker.transform.position.x - itemPos.x - radToUse;
				}
				
				if ( itemPos.x + posOffset.x - radToUse < m_centralManager.m_mapAnchorMain.transform.position.x )
				{
					posOffset.x = m_centralManager.m_mapAnchorMain.transform.position.x - itemPos.x + radToUse;
				} 
				
				if ( itemPos.y + posOffset.y + radToUse > m_centralManager.m_mapAnchorMain.transform.position.z )
				{
					posOffset.y = m_centralManager.m_mapAnchorMain.transform.position.z - itemPos.y - radToUse;
				}
				
				if ( itemPos.y + posOffset.y - radToUse < m_centralManager.m_mapAnchorMain.m_lowerRightMarker.transform.position.z )
				{
					posOffset.y = m_centralManager.m_mapAnchorMain.m_lowerRightMarker.transform.position.z - itemPos.y + radToUse;
				}
			}
			else if ( offsetPosition != null )
			{
				posOffset = (Vector2)offsetPosition;
			}

			m_mapMarkerGUIs.Add( new MapMarkerGUI(markerTrans, textTrans, toFollow, posOffset, myString, mapMarkerSize ) );
		}
		else
		{
			Debug.Log("Already contained a map marker tracking " + toFollow.name );
			added = false;
		}

		return added;
	}

	/// <summary>
	/// Removes every entry whose marker image colour equals the given colour. The index steps back
	/// after each removal so the following entry is not skipped.
	/// </summary>
	public void RemoveMapMarkersOfColor(Color colorToRemove)
	{
		for ( int i = 0; i < m_mapMarkerGUIs.Count; i++ )
		{
			if ( m_mapMarkerGUIs[i].m_markerImage.color == colorToRemove )
			{
				m_mapMarkerGUIs.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Compares marker texts with the upper-cased name string m_strings gives for NPCName.Alex.
	/// </summary>
	public bool HasAlexMarker()
	{
		bool hasIt = false;
		for ( int i = 0; i < m_mapMarkerGUIs.Count; i++ )
		{
			if ( m_mapMarkerGUIs[i].IsMarkerText(m_strings.GetNPCNameString(NPCName.Alex).ToUpper()))
			{
				hasIt = true;
				break;
			}
		}

		return hasIt;
	}

	/// <summary>
	/// A valid selection fills the description panel; otherwise the whole panel is hidden. desc
	/// staying null marks the no-selection case.
	/// </summary>
	private void DisplayUseableItemDescription()
	{
		string desc = null;
		string name = string.Empty;
		Sprite sprite = null;
        Color spriteColor = Color.white;
        bool itemEquipped = false;

		if ( m_playerInventory.HasAnyUseable() && m_currentUseableSelection >= 0 && m_currentUseableSelection < m_playerInventory.mv_currentUseable.Count )
		{
			desc = m_strings.GetInventoryObjectDescriptionString(m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_object.m_objectNameEnum);
			name = m_strings.GetInventoryObjectNameString(m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_object.m_objectNameEnum);
           
			sprite = m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_object.GetSprite();
            spriteColor = m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_object.m_spriteColor;
            itemEquipped = m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_equipped;
		}

        if ( desc != null)
        {
            m_itemDescriptionBackground.gameObject.SetActive(true);
            m_itemDescriptionText.gameObject.SetActive(true);
            m_itemDescriptionName.gameObject.SetActive(true);
            m_itemDescriptionIcon.gameObject.SetActive(true);
            m_itemDescriptionText.text = desc;
            m_itemDescriptionName.text = name;
            m_itemDescriptionIcon.sprite = sprite;
            m_itemDescriptionIcon.color = spriteColor;
            if (itemEquipped)
            {
                m_itemDescriptionEquipped.gameObject.SetActive(true);
            }
            else
            {
                m_itemDescriptionEquipped.gameObject.SetActive(false);
            }
            
        }
        else
        {
            m_itemDescriptionBackground.gameObject.SetActive(false);
            m_itemDescriptionText.gameObject.SetActive(false);
            m_itemDescriptionIcon.gameObject.SetActive(false);
            m_itemDescriptionName.gameObject.SetActive(false);
            m_itemDescriptionEquipped.gameObject.SetActive(false);

        }
	}

	/// <summary>
	/// Draws the visible window of a list into the shared rows: all rows are cleared, then filled
	/// from firstDisplayed until the list or the rows run out. The selected entry's colour wins
	/// over the equipped colour. The up arrow shows when the window does not start at 0, and the
	/// down arrow when entries remain below. Example: 5 rows, 7 entries, start 2 gives 2 + 5 = 7,
	/// not below 7, so no down arrow.
	/// </summary>
	private void DrawInventoryMenu(List<InventoryObjectSlot> inventoryToUse, int currentSelection, int firstDisplayed )
	{
        if (m_inventoryState == eInvState.InventorySwap)
        {
            HideTrunkSideHelpText();
        }
        else
        {
            HideTrunkText(false);
        }

		m_inventoryBackground.gameObject.SetActive(true);

		for ( int i = 0; i < m_useableInventoryElement.Length; i++ )
		{
			m_useableInventoryElement[i].SetInventoryElementActive(false, false );
		}

		for ( int i = firstDisplayed, j = 0; i < inventoryToUse.Count && j < m_useableInventoryElement.Length; j++, i++ )
		{
			m_useableInventoryElement[j].SetInventoryItem(inventoryToUse[i], m_playerInventory, m_strings);
			if ( i == currentSelection )
			{
				m_useableInventoryElement[j].SetColor(m_useableInventoryElementColorSelected);
			}
			else if ( inventoryToUse[i].m_equipped )
			{
				m_useableInventoryElement[j].SetColor(m_equippedInventoryElementColor);
			}
			else
			{
				m_useableInventoryElement[j].SetColor(m_useableInventoryElementColor);
			}
		}

		if ( firstDisplayed > 0 )
		{
			m_inventoryUpElement.gameObject.SetActive(true);
		}
		else
		{
			m_inventoryUpElement.gameObject.SetActive(false);
		}

		if ( firstDisplayed + m_useableInventoryElement.Length < inventoryToUse.Count )
		{
			m_inventoryDownElement.gameObject.SetActive(true);
		}
		else
		{
			m_inventoryDownElement.gameObject.SetActive(false);
		}

		if ( inventoryToUse.Count == 0 )
		{
			m_noUseableElement.gameObject.SetActive(true);
        }
        else
        {
            m_noUseableElement.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// The use sound plays here only for an equipped item. After UseUseable, the selection is
	/// clamped to the last entry if the list shrank: with three items and the last one used up, the
	/// selection becomes 1. If the list empties, the selection stays and RedrawUseableInventory
	/// resets it.
	/// </summary>
	private bool UseCurrentUseable()
	{
		bool didIt = false;
		
		if ( m_currentUseableSelection >= 0 && m_currentUseableSelection < m_playerInventory.mv_currentUseable.Count )
		{
			if ( m_playerInventory.mv_currentUseable[m_currentUseableSelection].m_equipped )
			{
				PlayHUDSoundUseInventory();
			}
			
			didIt = m_playerInventory.UseUseable(m_currentUseableSelection);
			if ( m_playerInventory.mv_currentUseable.Count > 0 )
			{
				if ( m_currentUseableSelection >= m_playerInventory.mv_currentUseable.Count )
				{
					m_currentUseableSelection = m_playerInventory.mv_currentUseable.Count - 1;
				}
			}
		}
		
		return didIt;
    }

    /// <summary>
    /// Exchanges the selected item with the trunk slot stored in m_playerCore.
    /// </summary>
    private void SwapCurrentUseable()
    {
        if (m_currentUseableSelection >= 0 && m_currentUseableSelection < m_playerInventory.mv_currentUseable.Count)
        {
            PlayHUDSoundUseInventory();
            m_playerInventory.SwapUseable(m_currentUseableSelection, m_playerCore.m_currentTrunk, m_playerCore.m_currentTrunkInventoryIndex);
        }
    }

    /// <summary>
    /// Hides every element of the list screens without touching m_inventoryState.
    /// </summary>
    public void HideInventoryMenu()
    {
        for ( int i = 0; i < m_useableInventoryElement.Length; i++ )
		{
			m_useableInventoryElement[i].SetInventoryElementActive(false, false );
		}

		m_noUseableElement.gameObject.SetActive(false);
		
		m_inventoryUpElement.gameObject.SetActive(false);
		m_inventoryDownElement.gameObject.SetActive(false);
		for ( int i = 0; i < m_ammoInventoryItems.Length; i++ )
		{
			m_ammoInventoryItems[i].gameObject.SetActive(false);
        }
        m_inventoryBackground.gameObject.SetActive(false);
        m_equippedBackground.gameObject.SetActive(false);
        m_ammoBackground.gameObject.SetActive(false);
        m_itemDescriptionBackground.gameObject.SetActive(false);

        m_inventoryTitle.gameObject.SetActive(false);
        m_itemDescriptionText.gameObject.SetActive(false);
        m_itemDescriptionIcon.gameObject.SetActive(false);
        m_itemDescriptionName.gameObject.SetActive(false);
        m_itemDescriptionEquipped.gameObject.SetActive(false);

        m_equippedInventoryTitle.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Plays the sound and resets the state only when an item or swap list was open, but always
	/// unpauses; Update's re-pause covers any other view that is still open.
	/// </summary>
	public void CloseUseableInventoryMenu()
	{
		HideInventoryMenu();
		if ( m_inventoryState == eInvState.UseableInventory || m_inventoryState == eInvState.InventorySwap)
		{
			PlayHUDSoundUseableInventoryClose();
			m_inventoryState = eInvState.Closed;
		}
		
		UnpauseAllInventoryView();
	}
	
	/// <summary>
	/// Closes both the note list and a note view. The list's close sound plays only for the list,
	/// since HideNotes already plays the note-close sound for a visible page.
	/// </summary>
	public void CloseNoteMenu()
	{
		HideNotes();
		HideInventoryMenu();

		if ( m_inventoryState == eInvState.NoteInventory )
		{
			PlayHUDSoundNoteInventoryClose();
		}

		if ( m_inventoryState == eInvState.NoteInventory || m_inventoryState == eInvState.NoteView)
		{
			m_inventoryState = eInvState.Closed;
		}
		
		UnpauseAllInventoryView();
    }
	
	/// <summary>
	/// Resets the state and plays the close sound only in map view, but always unpauses.
	/// </summary>
	public void CloseMap()
	{
		HideMap();

		if ( m_inventoryState == eInvState.MapView )
		{
			m_inventoryState = eInvState.Closed;
			PlayHUDSoundMapClose();
		}
		
		UnpauseAllInventoryView();
	}
}
