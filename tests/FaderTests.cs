/*
 * Runs Fader by hand on the Engine test clock, building a PPClock, a CanvasGroup and a Fader
 * directly. Each frame steps the engine and then calls fader.Update, checking the alpha mid-fade,
 * the hidden end state and a single completion event.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FaderTests
{
	[Fact]
	public void FadeOutThroughTheClockEndsHiddenAndSaysSo()
	{
		// Reset comes first so the clock and the frame count start fresh for the new clock.
		Engine.Reset();
		PPClock clock = new GameObject("clock").AddComponent<PPClock>();
		CanvasGroup group = new GameObject("card").AddComponent<CanvasGroup>();
		Fader fader = new Fader(clock);
		int completed = 0;
		// Counting calls, rather than setting a flag, lets the test require exactly one
		// OnFadeOutComplete over all 40 frames.
		fader.OnFadeOutComplete.AddListener(() => completed++);
		fader.Fade(group, 0.5f, e_FadeDirection.FADE_OUT);
		fader.Start();
		float halfway = -1f;
		// The fade is 0.5 s long. Frame 16 is sampled for the middle, and 40 frames leave time
		// past the end.
		for (int frame = 1; frame <= 40; frame++)
		{
			Engine.Step();
			fader.Update();
			if (frame == 16) halfway = group.alpha;
		}
		Assert.InRange(halfway, 0.45f, 0.55f);
		// A finished fade-out must deactivate the group's object, not only bring its alpha down.
		Assert.False(group.gameObject.activeSelf);
		Assert.Equal(1, completed);
	}
}
