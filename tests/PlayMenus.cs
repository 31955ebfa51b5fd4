using UnityEngine;
using UnityEngine.EventSystems;

// Menu steps: the selection moved with the arrow keys, as a player does.
public static partial class Play
{
	public static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }

	/// <summary>Moves the selection with the arrow keys until the named object on screen is selected: across first,
	/// then up or down.</summary>
	public static void SelectWithKeys(string name)
	{
		GameObject target = GameObject.Find(name);
		for (int i = 0; i < 40 && EventSystem.current.currentSelectedGameObject != target; i++)
		{
			Vector3 d = target.transform.position - EventSystem.current.currentSelectedGameObject.transform.position;
			if (Mathf.Abs(d.x) > 1f) Key(d.x > 0f ? KeyCode.RightArrow : KeyCode.LeftArrow, 2);
			else Key(d.y > 0f ? KeyCode.UpArrow : KeyCode.DownArrow, 2);
		}
	}

	/// <summary>Selects the named object with the arrow keys and submits it.</summary>
	public static void Choose(string name, int frames = 30)
	{
		SelectWithKeys(name);
		Key(KeyCode.Return, frames);
	}

	/// <summary>New Game, the title card skipped: the first of the new-game menus.</summary>
	public static void NewGameMenus()
	{
		Key(KeyCode.Return, 90);
		Key(KeyCode.Escape);
	}
}
