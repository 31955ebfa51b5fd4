using System;
using System.IO;
using System.Linq;
using System.Threading;
using I2.Loc;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

// The game's systems and small tools through the host's scene (issue 16).
public class SystemsTests
{
	[Fact]
	public void TheSunBlendsTowardTheEveningLightInPlayAndTheF1CheatStepsToTheNextLight()
	{
		Play.Start();
		Play.NewGame();
		TimeOfDayManager timeOfDay = Play.Find<TimeOfDayManager>(Tags.centralSystems);
		HostGame.Frames(900);
		// 15 s of the 10-minute blend from intensity 1 toward 0.4.
		Assert.InRange(timeOfDay.m_startingLight.intensity, 0.98f, 0.99f);
		Play.Key(KeyCode.F1);
		Assert.Equal(new[] { false, true, false }, timeOfDay.m_levelDirectionalLights.Select(l => l.gameObject.activeSelf));
		float held = timeOfDay.m_startingLight.intensity;
		HostGame.Frames(120);
		Assert.Equal(held, timeOfDay.m_startingLight.intensity);
	}

	[Fact]
	public void MusicPlaysAnExplorationTrackForThePreachersAtTheSettingsVolumeAndFadesWhenANewGameStarts()
	{
		Play.Start();
		Play.NewGame();
		// New Game's fade of the music runs out in 4 s of play; then the time-scale cheat (three times) to the
		// first track, 5 to 15 s in.
		HostGame.Frames(240);
		for (int i = 0; i < 4; i++) HostGame.Press(KeyCode.RightBracket);
		HostGame.Frames(12 * 20);
		MoralitySystem morality = Play.Find<MoralitySystem>(Tags.centralSystems);
		SavedSettings settings = Play.Find<SavedSettings>(Tags.gameController);
		AudioSource music = Play.Find<MusicManager>(Tags.gameController).GetComponent<AudioSource>();
		Assert.Equal(morality.BothPreachersDark() ? "ExploreNegative" : morality.BothPreachersLight() ? "ExplorePositive" : "ExploreNeutral", music.clip.name);
		Assert.Equal(0.1f * settings.m_musicVolume / settings.m_defaultMusicVolume, music.volume, 4);
		Assert.True(Play.Find<CentralManager>(Tags.centralSystems).m_ambientAudio.isPlaying);
		Assert.StartsWith("Cluck", UnityEngine.Object.FindObjectOfType<RandomAudioPlayer>().GetComponent<AudioSource>().clip.name);
		Play.Key(KeyCode.F11, 90);
		Assert.True(music.isPlaying);
		Play.Key(KeyCode.Return, 300);
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void TheLanguageComesFromTheSystemThenTheSettingsDropdownSwitchesItsTermsAndFontsAndTheNextStartKeepsIt()
	{
		string data;
		Application.systemLanguage = SystemLanguage.Japanese;
		try { data = Play.Start(); } finally { Application.systemLanguage = SystemLanguage.English; }
		Text newGame = GameObject.Find("btnNewGame").GetComponentInChildren<Text>();
		Assert.Equal("Japanese", LocalizationManager.CurrentLanguage);
		Assert.Equal("FontJapanese", newGame.font.name);
		Play.Choose("btnSettings");
		Play.Choose("ddLanguage", 5);
		Play.Key(KeyCode.UpArrow, 2);
		Play.Key(KeyCode.Return);
		Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
		Assert.Equal("FontCyrillic", newGame.font.name);
		Play.Key(KeyCode.Escape);
		Play.Start(data);
		newGame = GameObject.Find("btnNewGame").GetComponentInChildren<Text>();
		Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
		Assert.Equal(16, newGame.fontSize);
	}

	[Fact]
	public void WithNoEyeTrackerTheRoofOverThePlayerHidesFromTheCameraAlone()
	{
		Play.Start();
		Play.NewGame();
		MeshRenderer roof = UnityEngine.Object.FindObjectOfType<CeilingObject>().GetComponent<MeshRenderer>();
		Assert.False(Play.Find<TobiiManager>(Tags.centralSystems).IsEnabled());
		Assert.Equal(ShadowCastingMode.ShadowsOnly, roof.shadowCastingMode);
	}

	[Fact]
	public void CheatKeysAndDebugToolsActAsThePlayerPressesThem()
	{
		Play.Start();
		Play.NewGame();
		DebugCheats cheats = Play.Find<DebugCheats>(Tags.gameController);
		Play.Key(KeyCode.G);
		Assert.True(cheats.m_debugPlayerInvincible && cheats.m_debugInfiniteAmmo);
		Assert.Contains("Player Invincible/Infinite Ammo", Play.Screen());
		Play.Key(KeyCode.Slash);
		string[] given = Play.Find<PlayerInventory>(Tags.player).mv_currentUseable.Select(s => s.m_object.name).ToArray();
		Assert.Contains("MetalShard", given);
		Assert.Contains("ClothingGuardRed", given);
		Play.Key(KeyCode.RightBracket);
		Play.Key(KeyCode.Quote, 60);
		Assert.Equal(1.5f, Time.timeScale);
		Assert.Contains("60.00 FPS", Play.Screen());
		Play.Key(KeyCode.PageDown);
		Assert.Equal(0.99f, Camera.main.rect.width, 4);
		HostGame.Hold(new[] { KeyCode.LeftAlt, KeyCode.Alpha1 }, 1);
		Assert.True(UnityEngine.Object.FindObjectOfType<CameraFollowPath>().m_cameraPathAnimator.GetBool("DoCameraPath1"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<AttachmentTester>().GetComponentInChildren<Animator>().GetBoneTransform(HumanBodyBones.RightHand).GetChild(0));
		Assert.True(UnityEngine.Object.FindObjectOfType<AnimationProp>().GetComponentInChildren<Animator>().GetBool("DeadCage"));
	}

	[Fact]
	public void P4ReconcileRunsTheP4OnThePathOnceAndJsonParsesThroughTheStandIn()
	{
		string log = Path.Combine(Path.GetTempPath(), "p4-" + Path.GetRandomFileName());
		World.PutStandInToolsOnPath();
		Environment.SetEnvironmentVariable("P4_LOG", log);
		try
		{
			P4.Reconcile();
			for (int i = 0; i < 400 && !(File.Exists(log) && File.ReadAllText(log).EndsWith("\n")); i++) Thread.Sleep(50);
			string call = File.ReadAllText(log).Trim();
			Assert.StartsWith("p4 reconcile -ead //depot/", call);
			Assert.EndsWith("/...", call);
		}
		finally { Environment.SetEnvironmentVariable("P4_LOG", null); }
		Assert.NotNull(SimpleJSON.JSON.Parse("{\"lines\": [\"pregame_1\", \"pregame_2\"]}"));
	}
}
