/*
 * Plays the story through the host's scene with Play helpers and cheat keys. It checks the props
 * chosen by morality, chapter titles, leaving by boat and the endings, replay unlocks, the endings
 * menu, credits, the reset and sign-in screens, and achievements. State crosses starts through the
 * data folder that Play.Start returns and through SavedSettings, which records endings, titles and
 * finished scenarios; achievements are read from SteamUserStats.Achieved.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

// The story through the host's scene: morality, chapter titles, endings, replay unlocks and the endings
// screen, credits and the other simple screens, achievements.
public class StoryTests
{
	[Fact]
	public void MoralityKeepsThePairingsPropsCountsAlarmsAndStartsTheCountdownOnceAlexIsFound()
	{
		Play.Start();
		Play.NewGame();
		MoralitySystem morality = Play.Morality();
		// Each prop follows from the two preachers' moralities; with Isaac dark and Rebecca light,
		// for example, the dark Isaac sermon and the mixed congregation appear, but the both-dark
		// banner does not.
		bool isaacDark = morality.IsaacDark(), rebeccaDark = morality.RebeccaDark();
		Assert.Equal(isaacDark, GameObject.Find("IsaacDarkSermon") != null);
		Assert.Equal(!isaacDark, GameObject.Find("IsaacLightSermon") != null);
		Assert.Equal(rebeccaDark, GameObject.Find("RebeccaDarkSermon") != null);
		Assert.Equal(isaacDark && rebeccaDark, GameObject.Find("ChurchBannerBothDark") != null);
		Assert.Equal(isaacDark != rebeccaDark, GameObject.Find("SplitCongregationMixed") != null);

		// Two alarms (debug cheat F4) while the first chapter title is up: detected a lot, its title deferred.
		Play.Key(KeyCode.F4);
		Play.Key(KeyCode.F4);
		Assert.Equal(2, morality.AlarmSetOffCount());
		Assert.True(morality.HasPlayerBeenDetectedALot());
		Assert.DoesNotContain("chaptitle_DetectedALot", Play.Screen());
		// The countdown stays at none until FindAlex puts Alex in the cage; that starts it and
		// shows its warning.
		Assert.Equal(eApocalypseCountdown.none, morality.mv_apocalypseCountdownState);

		Play.FindAlex();
		Assert.Equal(eSpecialNPCStatusNew.InCage, morality.mv_alexNPCStatus);
		Assert.Equal(eApocalypseCountdown.Started, morality.mv_apocalypseCountdownState);
		Assert.Contains("There is not much time left.", Play.Screen());
	}

	[Fact]
	public void ChapterTitlesAreNumberedInTheOrderEarnedAndEachShownOnce()
	{
		Play.Start();
		Play.NewGame();
		// Titles are numbered in the order earned: the game-start title is I, two alarms after 400
		// frames earn II, and Alpha6 earns III.
		Assert.Contains("I. chaptitle_GameStart", Play.Screen());
		HostGame.Frames(400);
		Play.Key(KeyCode.F4);
		Play.Key(KeyCode.F4);
		Assert.Contains("II. chaptitle_DetectedALot", Play.Screen());
		Play.Key(KeyCode.Alpha6);
		Assert.Contains("III. chaptitle_BigTimeMurderer", Play.Screen());
		// After F12 and another Alpha6 the player still counts as a big-time murderer, yet no IV
		// appears, because the murderer title is not shown a second time.
		Play.Key(KeyCode.F12);
		Play.Key(KeyCode.Alpha6);
		Assert.True(Play.Morality().IsPlayerBigtimeMurderer());
		Assert.DoesNotContain("IV.", Play.Screen());
	}

	[Fact]
	public void LeavingBeforeAlexIsFoundIsRefusedAndAfterwardsEndsTheGameWithItsNameNarrationAndSong()
	{
		Play.Start();
		Play.NewGame();
		MoralitySystem morality = Play.Morality();
		// Leaving by boat before Alex is found shows a refusal hint and does not start the ending
		// titles.
		Play.LeaveByBoat();
		Assert.Contains("hud_DontLeaveEarly", Play.Screen());
		Assert.False(morality.m_inEndingTitles);

		Play.FindAlex();
		Play.LeaveByBoat();
		// The ending enum is cast from the index MoralitySystem recorded; 300 frames later the
		// ending title is numbered II after the start title, the narration holds the ending's
		// voice line, and the song is named from the ending's song enum.
		eEndingChapterTitleEnum ending = (eEndingChapterTitleEnum)morality.m_achievedEndingStringIndex;
		eNarrativeScenario scenario = morality.GetScenarioFromPreacherMoralities();
		HostGame.Frames(300);
		Assert.Contains("I. chaptitle_GameStart\nII. endtitle_" + ending, Play.Screen());
		Assert.Same(morality.m_achievedEndingVoiceLine, Play.Find<CentralManager>("CentralSystems").m_narrationVoiceOver.clip);
		Assert.Equal("EndingSong" + morality.GetEndingSongEnum(ending), Play.Music().clip.name);
		Assert.True(Play.Music().isPlaying);

		// SavedSettings records one ending, flagging the ending's title and the finished scenario
		// by their enum indices.
		SavedSettings settings = Play.Settings();
		Assert.Equal(1, settings.m_endingsAchievedCount);
		Assert.True(settings.m_endingChapterTitleAchieved[(int)ending]);
		Assert.True(settings.m_scenarioFinished[(int)scenario]);
	}

	[Fact]
	public void AfterAnEndingItsNameIsUnlockedTheNextReplaySetOpensAndANewGameOffersTheUnfinishedStories()
	{
		Play.Start();
		Play.FinishGame();
		MoralitySystem morality = Play.Morality();
		// After FinishGame, Return and two Escapes reach the endings list, where the only endtitle
		// line is the ending just reached.
		string ending = "endtitle_" + (eEndingChapterTitleEnum)morality.m_achievedEndingStringIndex;
		eNarrativeScenario finished = morality.GetScenarioFromPreacherMoralities();
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		Play.Key(KeyCode.Escape);
		string[] endings = Play.Screen().Split('\n').Where(line => line.StartsWith("endtitle_")).ToArray();
		Assert.Equal(new[] { ending }, endings);

		Play.Key(KeyCode.Escape);
		// The replay screen offers Billie; accepting it unblocks Billie while Charles stays
		// blocked.
		Assert.Contains("replay_friendlyCharacterToMeet NPC_BILLIE", Play.Screen());
		Play.Key(KeyCode.Return);
		ReplayManager replay = Play.Find<ReplayManager>("LevelSpawnController");
		Assert.False(replay.FriendlyNPCBlocked(NPCName.Billie));
		Assert.True(replay.FriendlyNPCBlocked(NPCName.Charles));

		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		// A new game now offers the unfinished stories, and the second entry starts a scenario
		// other than the finished one.
		Assert.Contains("Unfinished Story", Play.Screen());
		Play.Key(KeyCode.DownArrow, 5);
		Play.Key(KeyCode.Return);
		Assert.NotEqual(finished, Play.Morality().GetScenarioFromPreacherMoralities());
	}

	[Fact]
	public void TheEndingsMenuOfTheNextStartNamesTheEndingReachedAndPlaysItsSong()
	{
		string data = Play.Start();
		Play.FinishGame();
		MoralitySystem morality = Play.Morality();
		eEndingChapterTitleEnum ending = (eEndingChapterTitleEnum)morality.m_achievedEndingStringIndex;
		string song = "EndingSong" + morality.GetEndingSongEnum(ending);

		// The next start from the same data names the ending with no music playing yet; selecting
		// it plays its song, and Escape returns to the main menu.
		Play.Start(data);
		Play.Choose("btnEndings");
		Assert.Contains("endtitle_" + ending, Play.Screen());
		Assert.Null(Play.Music().clip);
		Play.Key(KeyCode.DownArrow, 5);
		Play.Key(KeyCode.Return);
		Assert.Equal(song, Play.Music().clip.name);
		Assert.True(Play.Music().isPlaying);
		Play.Key(KeyCode.Escape);
		Assert.Contains("New Game", Play.Screen());
	}

	[Fact]
	public void CreditsPlayTheirMusicAndLeaveForTheMainMenuAfterTheLastSlide()
	{
		Play.Start();
		Play.Choose("btnCredits", 150);
		Assert.Equal("CreditsMusic", Play.Music().clip.name);
		Assert.True(Play.Music().isPlaying);
		// After 150 frames the second credits slide shows, and one more Return leaves for the main
		// menu.
		Play.Key(KeyCode.Return, 150);
		Assert.Equal("Credits2", Play.Find<SimpleDisplayCredits>(Tags.UISystem).m_creditsImage.sprite.name);
		Play.Key(KeyCode.Return);
		Assert.Contains("New Game", Play.Screen());
	}

	[Fact]
	public void AResetShowsTheLoadingScreenThenTheSignInScreenLeadsToTheMainMenu()
	{
		Play.Start();
		// A scene setting of the debug cheats: the sign-in screen at the start of the scene.
		Object.FindObjectOfType<DebugCheats>().m_testAwaitLoginScreen = true;
		// The loading text is read as F11 goes down, before the reset completes; 30 frames later
		// the sign-in text is all that is on screen.
		Assert.Contains("Loading", Play.ScreenAsKeyGoesDown(KeyCode.F11));
		HostGame.Frames(30);
		Assert.Equal("Sign in to play", Play.Screen());
		Play.Key(KeyCode.Return);
		Assert.Contains("New Game", Play.Screen());
	}

	[Fact]
	public void FinishingOnHardAwardsTheEndingAchievementsThroughSteamButNotTheImpossibleOne()
	{
		Play.Start();
		// A hard finish keeps the difficulty at Hard and records three ending achievements, but
		// not the impossible-finish one.
		Play.FinishGame(hard: true);
		Assert.Equal(eDifficultyLevels.Hard, Play.Find<DifficultyLevelManager>("CentralSystems").mv_currentDifficultyLevel);
		Assert.Contains("CDA_030_010_Finished", SteamUserStats.Achieved);
		Assert.Contains("CDA_030_100_NoGun", SteamUserStats.Achieved);
		Assert.Contains("CDA_030_080_HardFinish", SteamUserStats.Achieved);
		Assert.DoesNotContain("CDA_030_090_ImpossibleFinish", SteamUserStats.Achieved);
	}

	[Fact]
	public void TheAchievementTestScreenAwardsTheSelectedAchievementAndReportsTheSelection()
	{
		// The achievement test scene is started by name; one step down and Return award exactly
		// one achievement, and the screen reports the login state and the last selected button.
		Play.Start(scene: "AchievementTest");
		HostGame.Frames(2);
		Play.Key(KeyCode.DownArrow, 5);
		Play.Key(KeyCode.Return);
		Assert.Equal(new[] { "CDA_030_010_Finished" }, SteamUserStats.Achieved);
		AchievementTest screen = Object.FindObjectOfType<AchievementTest>();
		Assert.Equal("Logged in ", screen.m_loginState.text);
		Assert.StartsWith("Last selected: btnAward19", screen.m_txtSelectedObject.text);
	}
}
