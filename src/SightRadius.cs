/*
 * Drives an enemy's HUD sight cone and its spotted and investigate indicators. Awake finds the
 * player, the parent enemy's core, sight and voice components and the CentralSystems services,
 * records the cone's starting alpha and scale, and hides the cone. On Tobii builds, Start sets up
 * the character model to get a renderer for gaze checks. Each Update shows the cone at full alpha
 * while the player asks for sight cones or the gaze is near, fades it out afterwards, and shows at
 * most one indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class SightRadius : MonoBehaviour
{
    // Sight Cone
    PlayerMovement m_playerMovement;
    BTEnemyCore m_enemyCore;
    BTEnemySight m_enemySight;
    BTVoiceManager m_voiceManager;
    DifficultyLevelManager m_difficultyManager;
    PPClock m_clock;
    public CanvasRenderer m_sightConeRenderer;
    public bool m_doSightCone = true;

    public float m_sightFadeDownTime = 2.0f;
    float m_sightStartingAlpha = 0.0f;
    Vector3 m_sightStartingScale;
    float m_sightLastPressedTime;
    Image m_sightConeImage;

    // Handle spotted indicators
    public CanvasRenderer m_spottedIndicator;
    public CanvasRenderer m_investigatePlayerIndicator;
    public CanvasRenderer m_investigateIndicator;

    TobiiManager m_tobiiManager = null;
    Renderer m_myRenderer = null;

    void Awake()
    {

        GameObject playerGameObjectHopefully = GameObject.FindGameObjectWithTag("Player"); 
        m_playerMovement = playerGameObjectHopefully.GetComponent<PlayerMovement>();

        // Reports the enemy's x and z position so the misconfigured object can be found; Update
        // skips all work while any of these three is unset.
        if (!m_sightConeRenderer || !m_spottedIndicator || !m_investigateIndicator)
        {
            Debug.Log("ERROR:  SightRadius.cs HUD items not set up, obj at x " + transform.position.x + "z " + transform.position.z);
        }

        m_enemyCore = GetComponentInParent<BTEnemyCore>();
        m_enemySight = GetComponentInParent<BTEnemySight>();
        m_voiceManager = GetComponentInParent<BTVoiceManager>();
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_difficultyManager = centralSystems.GetComponent<DifficultyLevelManager>();
        m_clock = centralSystems.GetComponent<PPClock>();

        m_sightConeImage = m_sightConeRenderer.GetComponentInChildren<Image>();
        // The image's authored alpha and the renderer's local scale are the full-visibility values
        // that Update resets to and scales from.
        m_sightStartingAlpha = m_sightConeImage.color.a;

        m_sightStartingScale = m_sightConeRenderer.transform.localScale;
        m_sightConeRenderer.gameObject.SetActive(false);

        m_tobiiManager = centralSystems.GetComponent<TobiiManager>();
    }

    void Start()
    {
        // The first Renderer under the swapped-in model's Animator is kept for GazePointClose; on
        // non-Tobii builds m_myRenderer stays null.
        if (m_tobiiManager.IsTobiiBuild())
        {
            // do renderers/colliders here so we have all assetbundle content knowledge
            CharacterModelSwapper cms = transform.parent.GetComponent<CharacterModelSwapper>();
            Animator animator = cms.SetupCharacterModel();

            // Grab the renderer
            m_myRenderer = animator.GetComponentInChildren<Renderer>();
        }
    }

    void Update()
    {

        if (!m_sightConeRenderer || !m_spottedIndicator || !m_investigateIndicator)
        {
            return;
        }

        // Unconscious or dead enemies show neither the cone nor any indicator.
        if (m_enemyCore.IsUnconsciousOrDead())
        {
            HideSpottedIndicators();
            m_sightConeRenderer.gameObject.SetActive(false);
            return;
        }

        // This used to happen only when certain items in the world are hit, but now it happens always.
        // The following prevents that so we only see sight cones upon that condition.
        bool tobiiSeeingMe = false;
        if(m_tobiiManager.DoTobiiSightCones()) {
            tobiiSeeingMe = m_tobiiManager.GazePointClose(transform.position, m_myRenderer);
        }

        if ((m_playerMovement.mv_showSightCones || tobiiSeeingMe) && m_difficultyManager.DoSightCones() && m_doSightCone)
        {
            // Scale follows the sight component's detection scale each frame, and the fade start
            // time is refreshed so fading begins only once the show condition stops holding.
            m_sightConeRenderer.transform.localScale = m_sightStartingScale * m_enemySight.SightConeDetectionScale();
            m_sightConeRenderer.gameObject.SetActive(true);

            Color tempColor = m_sightConeImage.color;
            tempColor.a = m_sightStartingAlpha;
            m_sightConeImage.color = tempColor;
            m_sightLastPressedTime = m_clock.time;
        }
        else if (!m_playerMovement.mv_showSightCones && m_sightConeRenderer.gameObject.activeSelf)
        {
            Color tempColor = m_sightConeImage.color;
            // Alpha falls linearly from the starting alpha to zero over m_sightFadeDownTime times
            // the difficulty modifier: with start 0.5, fade time 2 and modifier 1, one second
            // after the last show gives 0.5 - 0.5*0.5 = 0.25, and two seconds gives 0, which hides
            // the cone.
            tempColor.a = (m_sightStartingAlpha - ((((m_clock.time - m_sightLastPressedTime) / (m_sightFadeDownTime * m_difficultyManager.GetSightConeFadeSpeedModifier())) * m_sightStartingAlpha)));
            m_sightConeImage.color = tempColor;
            if (tempColor.a <= 0.0f)
            {
                m_sightConeRenderer.gameObject.SetActive(false);
            }
        }

        // Indicators are allowed when Tobii is off or the gaze is near this enemy.
        bool doSightCones = false;
        if((!m_tobiiManager.IsEnabled()) || tobiiSeeingMe) { 
            doSightCones = true;
        }

        // Always-indicator mode overrides the difficulty setting and sight state; otherwise the
        // first true of spotted, investigating the player, or investigating picks the single
        // indicator shown.
        if (m_voiceManager && m_voiceManager.m_alwaysDoIndicator)
        {
            // show always indicator mode
            m_spottedIndicator.gameObject.SetActive(true);
            m_investigatePlayerIndicator.gameObject.SetActive(false);
            m_investigateIndicator.gameObject.SetActive(false);
        }
        else if (doSightCones && m_difficultyManager.DoSpottedIndicators())
        {
            if (m_enemySight.PlayerIsSpotted())
            {
                m_spottedIndicator.gameObject.SetActive(true);
                m_investigatePlayerIndicator.gameObject.SetActive(false);
                m_investigateIndicator.gameObject.SetActive(false);
            }
            else if (m_enemySight.PlayerInvestigating())
            {
                m_spottedIndicator.gameObject.SetActive(false);
                m_investigatePlayerIndicator.gameObject.SetActive(true);
                m_investigateIndicator.gameObject.SetActive(false);
            }
            else if (m_enemySight.Investigating())
            {
                m_spottedIndicator.gameObject.SetActive(false);
                m_investigatePlayerIndicator.gameObject.SetActive(false);
                m_investigateIndicator.gameObject.SetActive(true);
            }
            else
            {
                HideSpottedIndicators();
            }
        }
        else
        {
            HideSpottedIndicators();
        }
    }

    /// <summary>
    /// Turns off all three indicators; used in every case where none should show.
    /// </summary>
    void HideSpottedIndicators()
    {
        m_spottedIndicator.gameObject.SetActive(false);
        m_investigatePlayerIndicator.gameObject.SetActive(false);
        m_investigateIndicator.gameObject.SetActive(false);
    }
}
