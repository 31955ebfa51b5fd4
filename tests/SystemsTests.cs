using System;
using System.IO;
using System.Linq;
using System.Threading;
using I2.Loc;
using InControl;
using Tobii.Gaming;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

// The game's systems and small tools through the host's scene.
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

	// Eye tracking on in the settings, the armed player east of the spawn: what the player looks at glows, a roof
	// looked at opens, the trigger aims at the guard looked at (only with Aim at Gaze on), and a tutorial block tells
	// of it. With the tracker unplugged, the same settings do none of it.
	[Fact]
	public void WithAnEyeTrackerTheGazeLightsUsablesOpensRoofsAndAimsAndATutorialBlockTellsOfItUnpluggedNothingDoes()
	{
		string data = EyeTrackingOn();
		Play.NewGameArmed();
		Play.RunUntil(() => Play.Screen().Contains("Tobii Feature"), 300);
		Assert.Contains("Tobii Feature - Reveal Building at Gaze:  You can see inside a building simply by gazing at its roof.", Play.Screen());
		Assert.True(GazeLightsTheRadio());
		Assert.True(GazeOpensTheShed());
		Assert.True(GazeAimsAt("CageOccupant"));

		TobiiAPI.IsConnected = false;
		Assert.False(GazeLightsTheRadio());
		Assert.False(GazeOpensTheShed());
		Assert.False(GazeAimsAt("GuardEast"));

		TobiiAPI.IsConnected = true;
		Play.Key(KeyCode.Escape);
		Play.Choose("btnSettings");
		Play.Choose("btnEyeTracking");
		Play.Choose("chkTobiiAiming");
		Play.Choose("btnReturnToSettings");
		Play.Key(KeyCode.Escape);
		Play.Key(KeyCode.Escape);
		Assert.False(GazeAimsAt("GuardEast"));
		Assert.True(GazeLightsTheRadio());

		Play.Start(data);
		Play.NewGame();
		HostGame.Frames(600);
		Assert.True(Play.Find<SavedSettings>(Tags.gameController).m_tobiiOn);
		Assert.DoesNotContain("Tobii Feature", Play.Screen());
	}

	// Unarmed, the aim trigger strafes with eye tracking on as without: a gaze's shot needs the gun.
	[Fact]
	public void UnarmedWithAnEyeTrackerThePadStillStrafesWhileAiming()
	{
		EyeTrackingOn();
		Play.NewGame();
		InputDevice pad = InputManager.ActiveDevice;
		pad.SetControl(InputControlType.LeftTrigger, 1f);
		pad.SetControl(InputControlType.LeftStickLeft, 1f);
		HostGame.Frames(60);
		pad.SetControl(InputControlType.LeftTrigger, 0f);
		pad.SetControl(InputControlType.LeftStickLeft, 0f);
		HostGame.Frames(1);
		Assert.InRange(Play.Player().transform.position.x, -1.05f, -0.95f);
	}

	// A start with an eye tracker plugged in, and eye tracking turned on in the settings.
	static string EyeTrackingOn()
	{
		string data = Play.Start();
		TobiiAPI.IsConnected = true;
		Play.Choose("btnSettings");
		Play.Choose("btnEyeTracking");
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		Play.Key(KeyCode.Escape);
		return data;
	}

	// Gazes at the point of the world for the frames (the tracker's screen point where the camera shows it).
	static void Gaze(Vector3 at, int frames)
	{
		Vector3 v = Camera.main.WorldToViewportPoint(at);
		TobiiAPI.GazeOnScreen = new Vector2(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height);
		HostGame.Frames(frames);
	}

	// Four seconds on open ground north-east, clear of everything (and of the screen's edges, where the gaze would
	// swing the camera): what the gaze lit or opened has settled back.
	static void LookAway() { Gaze(new Vector3(20f, 0f, 8f), 240); }

	// The radio, out of the player's reach, glows while looked at and goes dark once the gaze is elsewhere.
	static bool GazeLightsTheRadio()
	{
		ItemGlow glow = GameObject.Find("PersonalRadio").GetComponent<ItemGlow>();
		LookAway();
		Assert.Equal(0f, glow.m_glowVal);
		float brightest = 0f;
		Vector3 radio = glow.transform.position;
		for (int i = 0; i < 60; i++)
		{
			Gaze(radio, 1);
			brightest = Mathf.Max(brightest, glow.m_glowVal);
		}
		return brightest > 0.5f;
	}

	// The shed's roof, clear of the camera's view of the player, opens while looked at.
	static bool GazeOpensTheShed()
	{
		MeshRenderer roof = GameObject.Find("ShedRoof").GetComponent<MeshRenderer>();
		LookAway();
		Assert.Equal(ShadowCastingMode.On, roof.shadowCastingMode);
		Gaze(roof.transform.position, 60);
		return roof.shadowCastingMode == ShadowCastingMode.ShadowsOnly;
	}

	// With the pad's aim trigger held, the player turns to the guard looked at.
	static bool GazeAimsAt(string guard)
	{
		Transform player = Play.Player().transform, target = GameObject.Find(guard).transform;
		Gaze(target.position, 1);
		HostGame.Pad(InputControlType.LeftTrigger, 60);
		Vector3 toTarget = target.position - player.position;
		toTarget.y = 0f;
		return Vector3.Dot(player.forward, toTarget.normalized) > 0.99f;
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
