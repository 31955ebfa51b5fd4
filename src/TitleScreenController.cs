/*
 * Drives a title-card sequence. SetText fills up to four text lines and optional head, polaroid
 * and note images across several screens, enables the cards whose lines are non-empty, queues them
 * in a CardSequencer and starts a Fader. Each frame Update advances both, and the sequencer's
 * callbacks fade in each following card and arm a prompt timer when the last card begins. Cancel
 * skips at any time, while Submit or the left mouse button completes once the prompt is up. Both
 * lead to DoEndTitlesStuff, which reads public circumstance flags to choose what happens next, and
 * Restart clears those flags and card alphas before reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TitleScreenController : MonoBehaviour {

	/// <summary>
	/// Cards in play order. At least five are needed, because SetText indexes 0 to 4 directly.
	/// m_timeForCardVisibility holds each card's seconds at the same index.
	/// </summary>
	public CanvasGroup[] m_titleCardSequence;
	public float		 m_lastTitleCardPromptDelay = 5f;
	public float		 m_fadeDuration = 1f;
	/// <summary>
	/// Moment on the clock's unscaled timeline after which the last card's prompt counts as up.
	/// Restart sets it to -1, which means not armed.
	/// </summary>
	private float 		 mv_lastTitleCardButtonPromptTimer;
	public float[]		 m_timeForCardVisibility;

	public Text[] 		m_textLinesScreen1;
	public Image 		m_imageHead1Screen1;
	public Image 		m_imageHead2Screen1;
	public Image 		m_imageHeadSide1Screen1;
	public Image 		m_imageHeadSide2Screen1;
	public Image 		m_imagePolaroidScreen1;
	public Image 		m_imagePolaroidLeftScreen1;
	public Image 		m_imageHeadRightScreen1;

	public Text[] 		m_textLinesScreen2;
	public Image 		m_imageHead1Screen2;
	public Image 		m_imageHead2Screen2;
	public Image 		m_imageHeadSide1Screen2;
	public Image 		m_imageHeadSide2Screen2;
	public Image 		m_imageNoteScreen2;
	public Image 		m_imagePolaroidScreen2;
	public Image 		m_imagePolaroidLeftScreen2;
	public Image 		m_imageHeadRightScreen2;

	public Text[] 		m_textLinesScreen3;
	public Text[] 		m_textLinesScreen4;
	public Text[] 		m_gameplayTimeLines;

	public bool 		m_quitToMainMenuAtEnd;
	[HideInInspector]
	public bool			mv_startGameplayAtEndThisTime;

	protected UIController m_UIController;
	protected GameInput	m_gameInput;
	
	private bool		m_titlesSkippedOrCompleted;
	protected Fader		m_fader;
	protected CardSequencer	m_cardSequencer;
	protected bool		m_sequenceCompleted;

	// circumstances
	[HideInInspector]
	public bool			m_doDeathTitles;
	[HideInInspector]
	public bool			m_endGameTitlesPart1;
	[HideInInspector]
	public bool			m_endGameTitlesPart2;
	[HideInInspector]
	public bool			m_gotoGameStartMenus;
	[HideInInspector]
	public bool			m_startGameplayWhenCompleted;
	[HideInInspector]
	public bool 		m_startFadeoutWhenCompleted;
	[HideInInspector]
	public bool 		m_gotoBeginGameTitleCardsPart2;

	private CentralManager	m_centralManager;
	private PPClock			m_clock;
	private MoralitySystem	m_moralitySystem;
	private PPStrings 		m_strings;

	private bool		m_awakeInitializationDone;

	/// <summary>
	/// Starts at -1 until first computed. The initialization step seeds it with the card count, and
	/// SetText recomputes it from which lines are empty.
	/// </summary>
	private int m_currentMaxTitleCard = -1;

	#region Initialization

	// Use this for initialization
	void Awake () 
	{
		AwakeFunctionInitialization();
		
	}
	
	// NOTE:
	// this function is put here so certain GameObjects can be disabled/enabled when the scene first starts (when faded in)
	// because Awake() is not called until the GameObject is first enabled, but Start() is only called when the component is first added to the GameObject, we need an initialization function
	// - this essentially functions as another Awake()
	private void AwakeFunctionInitialization()
	{
		// The flag lets SetText run this before Unity calls Awake. It also keeps a later Awake
		// from replacing the fader and losing fades already queued.
		if (!m_awakeInitializationDone)
		{
			// Clock, scene manager, morality system and strings all come from the one object
			// tagged CentralSystems. If no object has that tag, the GetComponent calls throw.
			GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
			m_clock = centralSystems.GetComponent<PPClock>();
			m_centralManager = centralSystems.GetComponent<CentralManager>();
			m_moralitySystem = centralSystems.GetComponent<MoralitySystem>();
			m_strings = centralSystems.GetComponent<PPStrings>();

			if(m_currentMaxTitleCard == -1)
				m_currentMaxTitleCard = m_titleCardSequence.Length;			

			m_fader = new Fader(m_clock);
			InitializeCardSequencer();
			
			m_awakeInitializationDone = true;
		}
	}
	
	void InitializeCardSequencer()
	{
		// FYI – if this breaks on TitleCard scene start, it could because this wasn't set to DontDestroyOnLoad()
		if (m_cardSequencer == null)
		{
			// The null check means listeners are wired only once, so each callback runs once per
			// event.
			m_cardSequencer = new CardSequencer(m_clock);
			m_cardSequencer.OnCardStarted.AddListener(CardStarted);
			m_cardSequencer.OnCardComplete.AddListener(CardCompleted);
			m_cardSequencer.OnSequenceComplete.AddListener(SequenceCompleted);
		}
	}

	#endregion

	private float GetTitleTime()
	{
		return m_clock.unscaledTime;
	}
	
	private float GetTitleDeltaTime()
	{
		return m_clock.unscaledDeltaTime;
	}
 
	void Start () 
	{
		m_titlesSkippedOrCompleted = false;

		m_UIController = GameObject.FindGameObjectWithTag("UISystem").GetComponentInChildren<UIController>();
		m_gameInput = GameInput.GetGameInput();
	}

	public bool LastTitleButtonPromptUp()
	{
		// True only when the timer is armed, its moment has passed and the titles have not already
		// ended. For example, the last card starting at 10 s with the default 5 s delay makes it
		// true from 15 s.
		return (mv_lastTitleCardButtonPromptTimer != -1.0f && mv_lastTitleCardButtonPromptTimer < GetTitleTime() && !m_titlesSkippedOrCompleted);
	}

	void Update () 
	{
		if (!m_titlesSkippedOrCompleted)
		{
			if (m_UIController.GetInput().m_actions.m_cancel.WasPressed)
			{
				m_UIController.HideMenuHelpText();
				
				Debug.Log("skipping titles because Cancel was pressed");
				SkipTitles();
			}
			
			// this button needs to be pressed to continue - a title screen is waiting for player input
			else if (LastTitleButtonPromptUp())
			{
				// GetMouseButton is true on every frame the button is held, not just on the frame
				// it is pressed.
				if (m_UIController.GetInput().m_actions.m_submit.WasPressed || Input.GetMouseButton(0))
				{
					Debug.Log("skipping titles because Submit was pressed");
					m_UIController.HideMenuHelpText();
					
					CompleteTitles();
				}
			}
		}
		
		// Both run every frame even after the titles end, so a fade-out queued by DoEndTitlesStuff
		// still plays.
		m_fader.Update();
		m_cardSequencer.Update();
	}
	
	void QuitToMainMenu()
	{
		// reset skip menus
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();
		debugCheats.ResetFirstTime();	// FYI - just resets firstTime to true so map starts, so doesn't matter if true or false normally
		m_centralManager.ReloadMainScene(true, debugCheats.m_showDemoEndScreen);
	}
	
	void CompleteTitles()
	{
		DoEndTitlesStuff(false);
	}
	
	void SkipTitles()
	{
		DoEndTitlesStuff(true);
	}
	
	void DoEndTitlesStuff(bool skipped)
	{
		// Skipping during the first part of the begin-game titles jumps past part 2. The flag is
		// cleared and gameplay start plus a fade-out are requested instead, so the branch chain
		// below falls through to the later cases.
		if (skipped && m_gotoBeginGameTitleCardsPart2)
		{
			m_gotoBeginGameTitleCardsPart2 = false;
			mv_startGameplayAtEndThisTime = true;
			m_startGameplayWhenCompleted = true;
			m_startFadeoutWhenCompleted = true;
		}
		
		// Part 2 and end-game part 1 lead into another title set, so the fader and sequencer keep
		// their state. Otherwise pending fades snap to their end alphas and the card queue
		// empties.
		if (!m_gotoBeginGameTitleCardsPart2 && !m_endGameTitlesPart1)
		{
			m_titlesSkippedOrCompleted = true;
		    m_fader.Stop();
		    m_cardSequencer.Stop();
		}
		
		if (m_startGameplayWhenCompleted)
		{
			// The one-shot value is passed and then cleared. A later completion with
			// m_startGameplayWhenCompleted still set therefore calls EnableGameplay with false.
			m_UIController.EnableGameplay(mv_startGameplayAtEndThisTime);
			mv_startGameplayAtEndThisTime = false;
		}
		
		if (m_startFadeoutWhenCompleted)
		{
			m_fader.Fade(GetComponent<CanvasGroup>(), m_fadeDuration, e_FadeDirection.FADE_OUT);
			// The listener is added each time a fade-out is requested, and FadeOutCompleted
			// removes it when a fade-out finishes.
			m_fader.OnFadeOutComplete.AddListener(FadeOutCompleted);
			m_fader.Start();
		}
		
		m_sequenceCompleted = true;

		// Only the first matching flag acts, checked in this order.
		if (m_gotoGameStartMenus)
		{
			m_gotoGameStartMenus = false;
			m_UIController.StartNewGameMenus();
		}
		else if (m_gotoBeginGameTitleCardsPart2)
		{
			m_UIController.StartBeginGameTitleCardsPart2();
			m_gotoBeginGameTitleCardsPart2 = false;
		}
		else if (m_endGameTitlesPart1)
		{
			// Clears the remaining queued cards before DoEndingTextTitlesPart2 is called.
			ResetTextTitles();
			m_moralitySystem.DoEndingTextTitlesPart2();
			m_endGameTitlesPart1 = false;
		}
		else if (m_endGameTitlesPart2)
		{
			m_UIController.GoToPostGameTitlesLockScreen();
		}
		else if (m_doDeathTitles)
		{
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();
			debugCheats.m_skipMainMenu = !skipped;		// skip the main menu on reload unless the titles were skipped
			// The demo end screen is requested only when the cheat's flag is on and the titles
			// were skipped.
			m_centralManager.ReloadMainScene(true, debugCheats.m_showDemoEndScreen && skipped);
		}
		else if (m_quitToMainMenuAtEnd)
		{
			QuitToMainMenu();
		}
		else
		{
			Debug.Log("doing nothing in CompleteTitleCards() because there is no handled case - this should only happen at gameplay start");
		}
	}
	
	void FadeOutCompleted()
	{
		// Removing itself keeps listeners from piling up across repeated fade-outs. Stop then
		// snaps any other pending fades to their end values.
		m_fader.OnFadeOutComplete.RemoveListener(FadeOutCompleted);
		m_fader.Stop();
	}
	
	#region Card Sequencer Methods
	
	void CardStarted()
	{
	    // The head of the list is the card just started, so a count of 1 means the last queued
	    // card is now showing. For example, with three cards this happens after two have
	    // completed.
	    if (m_cardSequencer.m_sequencerData.Count == 1)
	    {
	        mv_lastTitleCardButtonPromptTimer = GetTitleTime() + m_lastTitleCardPromptDelay;
	    }
	}

	void CardCompleted()
	{
	    if (m_cardSequencer.m_nextCard != null)
	    {
	        // Cards queued with includeFade false get FADE_NONE. That sets alpha to 1 on the next
	        // fader Update and drops the entry once m_fadeDuration has passed.
	        e_FadeDirection fadeDir = m_cardSequencer.m_nextCard.includeFade ? e_FadeDirection.FADE_IN : e_FadeDirection.FADE_NONE;
	        m_fader.Fade(m_cardSequencer.m_nextCard.canvasGroup, m_fadeDuration, fadeDir);
	    }
	}

	void SequenceCompleted()
	{
		m_sequenceCompleted = true;
	}

	public void Restart()
	{
	    // m_doDeathTitles, both end-game flags and m_quitToMainMenuAtEnd are not touched here and
	    // keep their values.
	    mv_lastTitleCardButtonPromptTimer = -1.0f;
	    m_sequenceCompleted = false;
	    m_titlesSkippedOrCompleted = false;
		mv_startGameplayAtEndThisTime = false;

		m_gotoGameStartMenus = false;
		m_startGameplayWhenCompleted = false;
		m_startFadeoutWhenCompleted = false;
		m_gotoBeginGameTitleCardsPart2 = false;

	    for (int i = 0; i < m_titleCardSequence.Length; i++)
	    {
	        // Only the first card starts visible; with five cards, card 0 gets alpha 1 and cards 1
	        // to 4 get alpha 0.
	        m_titleCardSequence[i].alpha = i == 0 ? 1 : 0;
	    }
	}
	
	private void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	#endregion

	// OTHER CODE

	void SetSprite( ref Image theImage, Sprite theSprite, int currentLine, int spriteAppears )
	{
		if (currentLine+1 >= spriteAppears && theSprite != null)
		{
			theImage.sprite = theSprite;
			theImage.gameObject.SetActive(true);
		}
		else
			theImage.gameObject.SetActive(false);
	}

	void SetSpriteSideThing( ref Image theImage, ref Image theImageSide, Sprite theSprite, bool doSide, int currentLine, int spriteAppears )
	{
		if (currentLine+1 >= spriteAppears && theSprite != null)
		{
			// Only one of the front and side images is shown. theImageSide is null-checked only on
			// the paths that hide it.
			if (doSide)
			{
				theImageSide.sprite = theSprite;
				theImageSide.gameObject.SetActive(true);

				theImage.gameObject.SetActive(false);
			}
			else
			{
				theImage.sprite = theSprite;
				theImage.gameObject.SetActive(true);

				if (theImageSide != null)
					theImageSide.gameObject.SetActive(false);
			}
		}
		else
		{
			theImage.gameObject.SetActive(false);
			if (theImageSide != null)
				theImageSide.gameObject.SetActive(false);
		}
	}

	public void ResetTextTitles()
	{
		m_cardSequencer.Stop();
	}

	public void SetText( string firstLine, string secondLine="", string thirdLine="", string fourthLine="", int gameplayTime=0 )
	{
		// Text-only form: every sprite is null, so all image slots are hidden, and the layout is
		// not flipped.
		SetText( firstLine, secondLine, thirdLine, fourthLine, null,1,false, null,1, false, null,1, null,1, gameplayTime, false);
	}

	public void SetText( string passedFirstLine, string passedSecondLine="", string passedThirdLine="", string passedFourthLine="", 
		Sprite head1 = null, int head1Appears = 1, bool head1Side = false, 
		Sprite head2 = null, int head2Appears = 1, bool head2Side = false,
		Sprite polaroid = null, int polaroidAppears = 1, Sprite note = null, int noteAppears = 1, int gameplayTime=0,
		bool flipHeadAndPolaroid = false)
	{
		// Needed because this can be called on an object whose Awake has not run yet.
		AwakeFunctionInitialization();

		string firstLine = passedFirstLine;
		string secondLine = passedSecondLine;
		string thirdLine = passedThirdLine;
		string fourthLine = passedFourthLine;

		// Feb 27 2017 - fix for text fitering issues - tried alot of other things; any two type characters in a row get merged into one of the characters – not sure why
		// this doesn't seem to hurt on push here, and is gross, so eventually we'll likely come up with something better if we have to keep this
		if (!m_strings.CurrentLangugatesHasSpaces())	
		{
			// U+00A0 is a no-break space, so text layout will not wrap lines at these positions.
			firstLine = firstLine.Replace(" ", "\u00A0");
			secondLine = secondLine.Replace(" ", "\u00A0");
			thirdLine = thirdLine.Replace(" ", "\u00A0");
			fourthLine = fourthLine.Replace(" ", "\u00A0");
		}

		m_textLinesScreen1[0].text = firstLine;
		m_textLinesScreen2[0].text = firstLine;
		
		// The flipped layout puts the polaroid on the left and head 1 on the right and hides the
		// normal slots. Head 2 is placed the same way in both layouts.
		if (flipHeadAndPolaroid)
		{
			SetSprite( ref m_imagePolaroidLeftScreen1, polaroid, 0, polaroidAppears );
			SetSprite( ref m_imageHeadRightScreen1, head1, 0, head1Appears );

			m_imagePolaroidScreen1.gameObject.SetActive(false);
			m_imageHead1Screen1.gameObject.SetActive(false);
			m_imageHeadSide1Screen1.gameObject.SetActive(false);
		}
		else
		{
			SetSpriteSideThing( ref m_imageHead1Screen1, ref m_imageHeadSide1Screen1, head1, head1Side, 0, head1Appears );
			SetSprite( ref m_imagePolaroidScreen1, polaroid, 0, polaroidAppears );
			
			m_imagePolaroidLeftScreen1.gameObject.SetActive(false);
			m_imageHeadRightScreen1.gameObject.SetActive(false);
		}
		SetSpriteSideThing( ref m_imageHead2Screen1, ref m_imageHeadSide2Screen1, head2, head2Side, 0, head2Appears );

		m_textLinesScreen2[1].text = secondLine;
		
		if (flipHeadAndPolaroid)
		{
			SetSprite( ref m_imagePolaroidLeftScreen2, polaroid, 1, polaroidAppears );
			SetSprite( ref m_imageHeadRightScreen2, head1, 1, head1Appears );
			
			m_imagePolaroidScreen2.gameObject.SetActive(false);
			m_imageHead1Screen2.gameObject.SetActive(false);			
			m_imageHeadSide1Screen2.gameObject.SetActive(false);
		}
		else
		{
			// A head shown side-on on screen 1 is hidden on screen 2 rather than moved.
			if (!head1Side)
			{
				SetSpriteSideThing( ref m_imageHead1Screen2, ref m_imageHeadSide1Screen2, head1, head1Side, 1, head1Appears );
			}
			else
			{
				m_imageHead1Screen2.gameObject.SetActive(false);
				m_imageHeadSide1Screen2.gameObject.SetActive(false);
			}
			
			SetSprite( ref m_imagePolaroidScreen2, polaroid, 1, polaroidAppears );
			
			m_imagePolaroidLeftScreen2.gameObject.SetActive(false);
			m_imageHeadRightScreen2.gameObject.SetActive(false);
		}
		
		if (!head2Side)
		{
			SetSpriteSideThing( ref m_imageHead2Screen2, ref m_imageHeadSide2Screen2, head2, head2Side, 1, head2Appears );
		}
		else
		{
			m_imageHead2Screen2.gameObject.SetActive(false);
			m_imageHeadSide2Screen2.gameObject.SetActive(false);
		}

		SetSprite(ref m_imageNoteScreen2, note, 1, noteAppears);
		
		m_textLinesScreen3[0].text = firstLine;
		m_textLinesScreen3[1].text = secondLine;
		m_textLinesScreen3[2].text = thirdLine;

		m_textLinesScreen4[0].text = firstLine;
		m_textLinesScreen4[1].text = secondLine;
		m_textLinesScreen4[2].text = thirdLine;
		m_textLinesScreen4[3].text = fourthLine;

		// For example, lines "A", "B", empty, empty give 3, and four filled lines use the full
		// card count.
		if (secondLine == string.Empty)
			m_currentMaxTitleCard = 2;
		else if (thirdLine == string.Empty)
			m_currentMaxTitleCard = 3;
		else if (fourthLine == string.Empty)
			m_currentMaxTitleCard = 4;
		else
			m_currentMaxTitleCard = m_titleCardSequence.Length;

		// Card 0 is always active, so the sequencer below always gets at least one card. Cards 1
		// to 4 are active only when their line is non-empty.
		m_titleCardSequence[0].gameObject.SetActive(true);
		m_titleCardSequence[1].gameObject.SetActive(firstLine != string.Empty);
		m_titleCardSequence[2].gameObject.SetActive(secondLine != string.Empty);
		m_titleCardSequence[3].gameObject.SetActive(thirdLine != string.Empty);
		m_titleCardSequence[4].gameObject.SetActive(fourthLine != string.Empty);

		DebugCheats debugCheats = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();
		// Shown only when a nonzero time was passed and the debug cheat allows it. Otherwise the
		// lines are blanked so old values do not linger.
		if (gameplayTime != 0 && debugCheats.m_showGameplayTime)
		{
			string gameplayTimeString = "Gameplay Time: " + gameplayTime + " min";
			for (int i = 0; i < m_gameplayTimeLines.Length; i++)
				m_gameplayTimeLines[i].text = gameplayTimeString;
		}
		else
		{
			for (int i = 0; i < m_gameplayTimeLines.Length; i++)
				m_gameplayTimeLines[i].text = string.Empty;
		}

		// Cards are appended to whatever the sequencer still holds. Card 0 is queued without a
		// fade, and the rest fade in when reached.
		for( int i = 0; i < m_titleCardSequence.Length; i++ )
		{
			if (m_titleCardSequence[i].gameObject.activeSelf)
			{
				m_cardSequencer.AddToSequencer(m_titleCardSequence[i], m_timeForCardVisibility[i], (i != 0));
	      	}
		}
		m_cardSequencer.Start();

		// fade in first card
		{
			// When the sequencer was empty beforehand, m_nextCard is card 0, whose includeFade is
			// false. This queues a FADE_NONE entry that makes it fully opaque.
			e_FadeDirection fadeDir = m_cardSequencer.m_nextCard.includeFade ? e_FadeDirection.FADE_IN : e_FadeDirection.FADE_NONE;
			m_fader.Fade(m_cardSequencer.m_nextCard.canvasGroup, m_fadeDuration, fadeDir);
		}
		// The fader only advances fades after Start, and this also resumes it after a Stop.
		m_fader.Start();
	}
}
