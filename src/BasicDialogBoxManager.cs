using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Opens message boxes. The view is built in code: a Text for the message and one Button per
/// answer, each with a Text label. The OK button (Cancel if there is no OK) is selected on the
/// EventSystem, so keyboard and pad submit reach it.
/// </summary>
public static class BasicDialogBoxManager {

	// Non-null while a dialog is open; WN_UIInputAdapter stops mouse-over selection then.
	public static BasicDialogBox activeDialogBox = null;

	/// <summary>
	/// With no parent, the dialog is a root object with its own Canvas.
	/// </summary>
	public static BasicDialogBox GetDialog(string text, bool showCancel, bool showOK, Transform parent)
	{
		GameObject dialogObject = new GameObject("BasicDialogBox");
		if (parent != null)
		{
			dialogObject.transform.SetParent(parent, false);
		}
		else
		{
			dialogObject.AddComponent<Canvas>();
		}
		BasicDialogBox dialog = dialogObject.AddComponent<BasicDialogBox>();

		GameObject textObject = new GameObject("DialogText");
		textObject.transform.SetParent(dialogObject.transform, false);
		dialog.m_messageText = textObject.AddComponent<Text>();
		dialog.m_messageText.text = text;

		dialog.m_okButton = MakeButton(dialogObject.transform, "DialogOKButton", "OK");
		dialog.m_okButton.onClick.AddListener(dialog.HandleOK);
		dialog.m_okButton.gameObject.SetActive(showOK);

		dialog.m_cancelButton = MakeButton(dialogObject.transform, "DialogCancelButton", "Cancel");
		dialog.m_cancelButton.onClick.AddListener(dialog.HandleCancel);
		dialog.m_cancelButton.gameObject.SetActive(showCancel);
		// Cancel beside OK, and the box above the menu rows, so that left and right move between the two answers.
		dialog.m_cancelButton.transform.localPosition = new Vector3(160f, 0f, 0f);
		dialogObject.transform.localPosition = new Vector3(0f, 200f, 0f);

		activeDialogBox = dialog;

		Button selected = showOK ? dialog.m_okButton : dialog.m_cancelButton;
		EventSystem.current.SetSelectedGameObject(selected.gameObject);

		return dialog;
	}

	static Button MakeButton(Transform parent, string name, string label)
	{
		GameObject buttonObject = new GameObject(name);
		buttonObject.transform.SetParent(parent, false);
		Button button = buttonObject.AddComponent<Button>();

		GameObject labelObject = new GameObject(name + "Label");
		labelObject.transform.SetParent(buttonObject.transform, false);
		labelObject.AddComponent<Text>().text = label;

		return button;
	}
}
