/*
 * Shows a string in a UI Text and blanks it once an unscaled-time deadline passes, polled in
 * FixedUpdate or in Update depending on m_useFixedUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTextPrint : MonoBehaviour {

	public UnityEngine.UI.Text m_myHUDText;
	public float updateInterval = 0.5f;
	public bool m_useFixedUpdate = true;

	private float m_timetoClear;

	void Start () {
		
		if (m_myHUDText == null)
		{
			Debug.Log( "Debug Text Printneeds a Text component!" );
			enabled = false;
			return;
		}		
	}
	
	public void PrintDebugText(string myText, float duration = 0.1f) {
		m_myHUDText.text = myText;
		// The deadline is measured in unscaled time, so Time.timeScale does not stretch it; a call
		// at 10 s with the default duration clears at the first check after 10.1 s.
		m_timetoClear = Time.unscaledTime + duration;
	}

	void FixedUpdate() {
		if (m_useFixedUpdate) {
			if (m_timetoClear < Time.unscaledTime) {
				m_myHUDText.text = string.Empty;
			}
		}
	}

	void Update () { 
		if (!m_useFixedUpdate) {
			if (m_timetoClear < Time.unscaledTime) {
				m_myHUDText.text = string.Empty;
			}
		}
	}

} 
