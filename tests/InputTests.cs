/*
 * Checks the sprint action in GameInput's action set. Left Shift must fire it by default, and an F
 * binding saved into SavedSettings must come back through RestoreBindings after a reset to
 * defaults.
 */
using InControl;
using UnityEngine;
using Xunit;

public class InputTests
{
	[Fact]
	public void DefaultKeyFiresItsActionAndSavedBindingsRestore()
	{
		Play.Start();
		Play.NewGame();
		GameInput input = Play.Find<GameInput>("CentralSystems");
		SavedSettings settings = Play.Find<SavedSettings>("GameController");
		// The key is held for a single frame, so WasPressed is read in the frame it went down.
		Input.SetKey(KeyCode.LeftShift, true);
		HostGame.Frames(1);
		Assert.True(input.m_actionSet.sprint.WasPressed);
		Input.SetKey(KeyCode.LeftShift, false);

		// Sprint's bindings are replaced by F alone before Save, so the saved data holds F.
		input.m_actionSet.sprint.ClearBindings();
		input.m_actionSet.sprint.AddDefaultBinding(Key.F);
		settings.mv_bindingsSaveData = input.m_actionSet.Save();
		// Resetting first shows Left Shift is back, so the later F can only come from
		// RestoreBindings.
		input.ResetBindingsToDefault();
		Assert.Equal("Left Shift", input.GetKeyboardBinding(input.m_actionSet.sprint));
		settings.RestoreBindings();
		Assert.Equal("F", input.GetKeyboardBinding(input.m_actionSet.sprint));
		Input.SetKey(KeyCode.F, true);
		HostGame.Frames(1);
		Assert.True(input.m_actionSet.sprint.IsPressed);
	}
}
