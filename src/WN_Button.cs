/*
 * Plays the UI selection sound whenever this object's Selectable is selected while interactable;
 * m_OnSubmit is invoked by WN_UIInputAdapter.OnClick when the player submits.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WN_Button : MonoBehaviour, ISelectHandler {

	public UnityEvent m_OnSubmit;
	protected UIController m_UIController;
	
	Selectable myButton;

    void Start()
    {
        m_UIController = GameObject.FindGameObjectWithTag("UISystem").GetComponentInChildren<UIController>();
		myButton = GetComponent<Selectable> ();
    }

    public void OnSelect(BaseEventData eventData)
    {
		if (myButton != null && myButton.interactable == true) {
			if (m_UIController != null)
			{
				m_UIController.PlaySoundUISelected();
			}
		}
    }
}
