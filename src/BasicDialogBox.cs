using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message box made by BasicDialogBoxManager: its text, an OK button and, for a question, a
/// Cancel button. Choosing a button raises its event; the callers add CloseWindow to the events,
/// so the window closes after their handlers ran.
/// </summary>
public class BasicDialogBox : MonoBehaviour {

	public delegate void OnOKClicked();
	public delegate void OnCancelClicked();

	public event OnOKClicked OKClicked;
	public event OnCancelClicked CancelClicked;

	public Text m_messageText;
	public Button m_okButton;
	public Button m_cancelButton;

	public void HandleOK()
	{
		if (OKClicked != null)
		{
			OKClicked();
		}
	}

	public void HandleCancel()
	{
		if (CancelClicked != null)
		{
			CancelClicked();
		}
	}

	public void CloseWindow()
	{
		// Cleared at once, so menu input works again in this frame; the object goes at the end of
		// the frame.
		if (BasicDialogBoxManager.activeDialogBox == this)
		{
			BasicDialogBoxManager.activeDialogBox = null;
		}
		Destroy(gameObject);
	}
}
