using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Graphics settings panel: the vsync checkbox. Changes take effect only through
/// ApplyGraphicsSettings; reopening the panel shows the kept setting again.
/// </summary>
public class MenuPanelGraphics : UIPanel {

	public Toggle m_vsyncCheckbox;

	public override void PanelInitialize ()
	{
		//sets us to our current settings
		m_vsyncCheckbox.isOn = (m_savedSettings.m_savedVsyncLevel > 0);

		//call this at the end :)
		base.PanelInitialize ();
	}

	/// <summary>
	/// On means one vertical blank per frame. The value is written to disk with the other settings
	/// when the settings menu is left.
	/// </summary>
	public void ApplyGraphicsSettings()
	{
		m_savedSettings.SetVsync(m_vsyncCheckbox.isOn ? 1 : 0);
	}
}
