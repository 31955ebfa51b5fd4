/*
 * Averages the per-frame rate over fixed intervals and writes it, color-coded, to the HUD
 * frame-rate Text, which is shown only while the DebugCheats flag m_displayFramerate is set. Start
 * needs the HUD manager and a GameController-tagged object carrying DebugCheats.
 */
using UnityEngine;

public class FrameRateDisplay : MonoBehaviour {

	public float updateInterval = 0.5f;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private DebugCheats m_debugCheats = null;
	private UnityEngine.UI.Text m_frameRateTextItem = null;

	void Start()
	{
		HUDManager hudManager = HUDManager.GetHudManager ();
		if (hudManager == null || hudManager.m_frameRateDisplay == null) {
			Debug.Log ("Framerate display can't find HUD framerate text item");
		}

		m_frameRateTextItem = hudManager.m_frameRateDisplay;
		timeleft = updateInterval;  
		m_debugCheats = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();
	}
	
	void Update()
	{
		if (m_debugCheats.m_displayFramerate) {
			if (!m_frameRateTextItem.enabled) {
				m_frameRateTextItem.enabled = true;
			}
			timeleft -= Time.deltaTime;
			// Because deltaTime is scaled, timeScale/deltaTime equals frames per real second: a
			// real 0.02 s frame at timeScale 0.5 gives deltaTime 0.01, and 0.5/0.01 = 50.
			accum += Time.timeScale/Time.deltaTime;
			++frames;
			
			// Interval ended - update GUI text and start new interval
			if (timeleft <= 0.0)
			{
				// For example, frames reading 60, 58 and 62 average to 60, shown as "60.00 FPSv"
				// with vsync on and colored green, since the value is at least 30.
				float curFPS = accum / frames;
				string format = string.Format("{0:F2} FPS",curFPS);
				if(QualitySettings.vSyncCount > 0 )
					format += "v";
				else
					format += "n";
				
				m_frameRateTextItem.text = format;
				
				if(curFPS < 10)
					m_frameRateTextItem.color = Color.red;
				else 
					if(curFPS < 30)
						m_frameRateTextItem.color = Color.yellow;
					else
						m_frameRateTextItem.color = Color.green;
				timeleft = updateInterval;
				accum = 0.0f;
				frames = 0;
			}
		} else if (m_frameRateTextItem.enabled) {
			m_frameRateTextItem.enabled = false;
		}
	} // Update
} // public class FrameRateDisplay
