/*
 * Shows a series of credit sprites on one Image, crossfading between them with unscaled time.
 * PanelInitialize starts from a black sprite, requests index 0 and starts the credits music.
 * SwitchToSprite only records the target and starts a fade out. UpdateFade swaps the sprite once
 * alpha reaches zero, fades back in, then stamps the time the fade settled. Update steps forward
 * or back only when no fade is running. Cancel, or stepping past either end, ends the credits by
 * setting the index to -1 and going back to the starting screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SimpleDisplayCredits : UISimpleDisplayScreen
{
    //Public member variables
    public float m_delayUntilHelpPrompt = 4.0f;
    /// <summary>
    /// Fade speeds are alpha units per second of unscaled time. At 1.0 a full fade out or in takes
    /// one second.
    /// </summary>
    public float m_fadeOutspeed = 1.0f;
    public float m_fadeInSpeed = 1.0f;

    //Catch-all routines
    public Image m_creditsImage;
    public Sprite m_blackSprite;
    public Sprite[] m_creditsSprites;


    //Private member variables
    int m_currentIndex;
    e_FadeDirection m_currentFadeDirection;

    int m_nextSpriteIndex;
    float m_timeFadeNoneStarted;
    EventSystem m_eventSystem;
    MusicManager m_musicManager;

    //Unity routines
    protected override void Awake()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_musicManager = gameController.GetComponent<MusicManager>();
        base.Awake();
    }


	/// <summary>
	/// Indices outside the sprite array are ignored and leave the fade state as it was. The sprite
	/// itself is applied later, by UpdateFade, at zero alpha.
	/// </summary>
	void SwitchToSprite(int spriteIndex)
    {
        if (spriteIndex >= 0 && spriteIndex < m_creditsSprites.Length)
        {
            m_currentFadeDirection = e_FadeDirection.FADE_OUT;
            m_nextSpriteIndex = spriteIndex;            
        }
    }

    void DeltaAlpha(float deltaAmount)
    {
        Color fadedColor = m_creditsImage.color;
        fadedColor.a += deltaAmount;
        // The clamp lets UpdateFade's <= 0 and >= 1 checks land exactly. For example, alpha 0.02
        // minus 0.05 becomes 0, not -0.03.
        fadedColor.a = Mathf.Clamp(fadedColor.a, 0.0f, 1.0f);
        m_creditsImage.color = fadedColor;
    }

    void UpdateFade()
    {
        switch (m_currentFadeDirection)
        {
            case e_FadeDirection.FADE_OUT:
                // Unscaled delta time keeps the fade moving even when the time scale is zero.
                DeltaAlpha(-m_clock.unscaledDeltaTime * m_fadeOutspeed);
                if (m_creditsImage.color.a <= 0.0f)
                {
                    m_creditsImage.sprite = m_creditsSprites[m_nextSpriteIndex];
                    m_currentFadeDirection = e_FadeDirection.FADE_IN;
                }
                break;
            case e_FadeDirection.FADE_IN:
                DeltaAlpha(m_clock.unscaledDeltaTime * m_fadeInSpeed);
                
                if (m_creditsImage.color.a >= 1.0f)
                {
                    m_currentFadeDirection = e_FadeDirection.FADE_NONE;
                    // CreditsShowHelpPrompt measures from this time.
                    m_timeFadeNoneStarted = m_clock.unscaledTime;
                }
                break;
        }
    }

    void Update()
    {
        // An index of -1 means the credits have ended. Fading and input stop until PanelInitialize
        // resets the index to 0.
        if (m_currentIndex != -1)
        {
            UpdateFade();

            if (m_myUIController.GetInput().m_actions.m_cancel.WasPressed)
            {
                EndCredits();
            }
            else if (m_currentFadeDirection == e_FadeDirection.FADE_NONE)
            {
                if(m_myUIController.GetInput().m_actions.m_submit.WasPressed ||
                    m_myUIController.GetInput().m_actions.m_right.WasPressed ||
                    m_myUIController.GetInput().m_actions.m_down.WasPressed)
                {
                    // With 3 sprites, going forward from index 2 ends the credits instead of
                    // advancing.
                    if(m_currentIndex < m_creditsSprites.Length - 1)
                    {
                        m_currentIndex++;
                        SwitchToSprite(m_currentIndex);
                    }
                    else
                    {
                        EndCredits();
                    }
                }
                else if (m_myUIController.GetInput().m_actions.m_left.WasPressed ||
                        m_myUIController.GetInput().m_actions.m_up.WasPressed)
                {
                    // Going back from the first sprite also ends the credits.
                    if (m_currentIndex > 0)
                    {
                        m_currentIndex--;
                        SwitchToSprite(m_currentIndex);
                    }else
                    {
                        EndCredits();
                    }
                }
            }
        }
    }

    void EndCredits()
    {
        m_currentIndex = -1;
        m_myUIController.SwitchToScreen(m_myUIController.m_startingCanvasGroup);
    }

    public override void PanelInitialize()
    {
        m_creditsImage.sprite = m_blackSprite;
        m_currentIndex = 0;
        SwitchToSprite(m_currentIndex);

        m_musicManager.PlayCreditsMusic();

        base.PanelInitialize();
    }

    /// <summary>
    /// True only once the image has stayed fully faded in for longer than m_delayUntilHelpPrompt
    /// seconds. With the default of 4, that is from 4 seconds after the last fade in finished.
    /// </summary>
    public bool CreditsShowHelpPrompt()
    {
        return (m_currentFadeDirection == e_FadeDirection.FADE_NONE &&
                m_clock.unscaledTime - m_timeFadeNoneStarted > m_delayUntilHelpPrompt);
    }

    public override void PanelCleanUp()
    {
        base.PanelCleanUp();
    }
}
