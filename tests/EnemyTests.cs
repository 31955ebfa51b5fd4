/*
 * Plays the host game through Play's helpers to check enemy behaviour end to end, each test on a
 * fresh data folder after a new game. Tests step frames with Play.RunUntil and Play.Creep, then
 * assert on enemy components, animator parameters, audio clip names and the text on screen. Near
 * compares positions by distance, and Clip reads the clip on an enemy's main audio source. Within
 * a test the waits run in sequence. Each frame budget counts from where the previous wait stopped,
 * and later asserts rely on the state the earlier waits reached.
 */
using System.Linq;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Xunit;

// The enemies' jobs through the host's scene after a new game (at Medium): the player creeps (aim held, a metre a
// second) from the origin to the enemies west of it; see host/WorldEnemies.cs for who stands where.
public class EnemyTests
{
	/// <summary>
	/// The comparison is strict, so a point exactly within away fails: a distance of 1.0 with
	/// within 1f returns false.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b, float within) { return (a - b).magnitude < within; }

	/// <summary>
	/// A missing clip gives "", so a poll such as Clip(x) == "..." stays false instead of throwing.
	/// An unknown enemy name still throws, because Npc's GameObject.Find returns null.
	/// </summary>
	static string Clip(string enemy) { AudioClip clip = Play.Npc<BTEnemyCore>(enemy).m_mainAudioSource.clip; return clip == null ? "" : clip.name; }

	/// <summary>
	/// The worker's round is checked in order: guarding, an intermittent animation, walking faster
	/// than 1, hoeing, shooting the chicken, a rock appearing, a call near WorkerCall, then
	/// guarding again with a spoken line.
	/// </summary>
	[Fact]
	public void TheWorkerWalksHisRoundAndDoesEachWaypointsActivity()
	{
		Play.Start();
		Play.NewGame();
		Play.SubtitlesOn();
		BTEnemyCore worker = Play.Npc<BTEnemyCore>("Worker");
		// SetupCharacter returns the animator whose parameters the waits read, and the right-hand
		// bone is where the hoe clone must hang.
		Animator animator = CharacterModelSwapper.SetupCharacter(worker.gameObject);
		Transform hand = animator.GetBoneTransform(HumanBodyBones.RightHand);

		Assert.True(Play.RunUntil(() => worker.mv_doAIActivity == eAIActivity.Guard, 120));
		Assert.True(Play.RunUntil(() => animator.GetBool("DoIntermittent0") || animator.GetBool("DoIntermittent1"), 60));
		Assert.True(Play.RunUntil(() => animator.GetFloat("Speed") > 1f, 90));
		Assert.True(Play.RunUntil(() => animator.GetBool("Hoeing"), 90));
		// Cast<Transform>() lists only the bone's direct children, so the hoe must be parented to
		// the hand bone itself.
		Assert.Contains("Hoe(Clone)", hand.Cast<Transform>().Select(t => t.name));
		// While hoeing, the animator must play at close to normal speed, between 0.8 and 1.2.
		Assert.InRange(animator.speed, 0.8f, 1.2f);
		Assert.True(Play.RunUntil(() => worker.mv_doAIActivity == eAIActivity.Shoot, 150));
		Assert.True(Play.RunUntil(() => Play.Npc<Animator>("Chicken").GetBool("Dead"), 60));
		// The collider is checked in the same frame the Dead bool is seen, with no extra frames
		// run.
		Assert.False(Play.Npc<Collider>("Chicken").enabled);
		Assert.True(Play.RunUntil(() => GameObject.Find("Rock(Clone)") != null, 240));
		// Either call passes, since the test does not fix which one the worker makes at this
		// point.
		Assert.True(Play.RunUntil(() => Play.Screen().Contains("Fresh water at the well!") || Play.Screen().Contains("Come and help with the harvest!"), 180));
		Assert.True(Near(worker.transform.position, GameObject.Find("WorkerCall").transform.position, 1f));
		Assert.True(Play.RunUntil(() => worker.mv_doAIActivity == eAIActivity.Guard, 180));
		Assert.True(Play.RunUntil(() => Clip("Worker") == "Worker: Lord, keep us.", 90));
		Assert.Equal("Hammer knock", Clip("Farmer"));
	}

	// The watchman's tree (IsEnemyAlert and IsInvestigating over BTStandInvestigate, among others): a player who
	// only just comes into his sight range is investigated, not spotted, and forgotten once the wait is over.
	[Fact]
	public void TheWatchmanInvestigatesAGlimpseOfThePlayerThenForgetsIt()
	{
		Play.Start();
		Play.NewGame();
		BTEnemySight watchman = Play.Npc<BTEnemySight>("Watchman");
		SightRadius markers = watchman.GetComponentInChildren<SightRadius>();

		Transform player = Play.Player().transform;
		// Creep holds A and S for up to 420 frames and stops once the player is within 6.95 m of
		// the watchman.
		Assert.True(Play.Creep(() => Near(player.position, watchman.transform.position, 6.95f), 420, KeyCode.A, KeyCode.S));
		Assert.True(Play.RunUntil(() => watchman.PlayerInvestigating(), 60));
		Assert.False(watchman.PlayerIsSpotted());
		// His last sighting must lie within 0.5 m of where the player stands after Creep let go
		// and ran one more frame.
		Assert.True(Near(watchman.mv_personalLastSighting, player.position, 0.5f));
		Assert.True(markers.m_investigatePlayerIndicator.gameObject.activeSelf);
		// The player creeps back the reverse way of the approach for 30 frames before the spoken
		// line is awaited.
		Play.Creep(30, KeyCode.D, KeyCode.W);
		Assert.True(Play.RunUntil(() => Clip("Watchman") == "Watchman: What was that?", 60));
		Assert.True(watchman.Investigating());
		// The investigation gets up to 420 frames to end. After that it must have ended with the
		// forgetting line, no spotting and no alarm.
		Assert.True(Play.RunUntil(() => !watchman.Investigating(), 420));
		Assert.Equal("Watchman: Must have been nothing.", Clip("Watchman"));
		Assert.False(watchman.PlayerIsSpotted());
		Assert.False(Play.Find<AlarmSystem>("CentralSystems").AlarmOn());
	}

	[Fact]
	public void ThePlayerSpottedIsShoutedAboutChasedAndShotWhileTheUnarmedFarmerFlees()
	{
		Play.Start();
		Play.NewGame();
		Transform player = Play.Player().transform;
		PlayerHealth health = player.GetComponent<PlayerHealth>();
		float full = health.GetHealth();
		BTEnemySight guard = Play.Npc<BTEnemySight>("Guard");

		// With no stop condition, 240 frames of A and S take the player further in than the
		// watchman test's approach did.
		Play.Creep(240, KeyCode.A, KeyCode.S);
		Assert.True(Play.RunUntil(() => Play.Npc<BTEnemySight>("Watchman").PlayerIsSpotted(), 120));
		// Within 30 frames the guard's own last sighting matches the player's position while he
		// does not see the player himself, so the position reached him without his own sight.
		Assert.True(Play.RunUntil(() => Near(guard.mv_personalLastSighting, player.position, 0.5f), 30));
		Assert.False(guard.mv_playerInSight);
		// Up to 600 frames are allowed for the first damage. At that moment the guard must see the
		// player and stand within 7 m of him.
		Assert.True(Play.RunUntil(() => health.GetHealth() < full, 600));
		Assert.True(guard.mv_playerInSight);
		Assert.True(Near(guard.transform.position, player.position, 7f));
		Assert.True(Near(Play.Npc<Transform>("Farmer").position, GameObject.Find("FleePointWest").transform.position, 1.5f));
	}

	[Fact]
	public void TheSentrySentRoundByTheGateFindsTheBodyAndRaisesTheAlarmThePAAndTheAlarmGuards()
	{
		Play.Start();
		Play.NewGame();
		Play.SubtitlesOn();
		AlarmSystem alarm = Play.Find<AlarmSystem>("CentralSystems");
		AudioSource[] siren = Play.Npc<Transform>("Siren").GetComponents<AudioSource>();
		BTEnemySight sentry = Play.Npc<BTEnemySight>("Sentry");
		// Assert.Single with a predicate requires exactly one of the two labourers to exist, not
		// both and not neither.
		Assert.Single(new[] { "Labourer0", "Labourer1" }, name => GameObject.Find(name) != null);
		Assert.Null(GameObject.Find("NightShift"));

		// The walk is 210 frames of W and A, then 30 frames of A alone.
		Play.Creep(210, KeyCode.W, KeyCode.A);
		Play.Creep(30, KeyCode.A);
		Assert.Equal(GameObject.Find("SentryLook").transform, Play.Npc<BTEnemyCore>("Sentry").GetBaseWaypoint());
		// The order of GetComponents is relied on here: source 0 is the siren, checked with
		// isPlaying, and source 1 carries the announcements, whose clip names are checked.
		Assert.True(Play.RunUntil(() => siren[1].clip != null, 300));
		Assert.Equal("A special word from the preachers.", siren[1].clip.name);
		Assert.True(Play.RunUntil(() => sentry.mv_deadBodyEnemyCore == Play.Npc<BTEnemyCore>("DeadGuard"), 300));
		Assert.True(Play.RunUntil(() => alarm.AlarmOn(), 300));
		Assert.True(Near(sentry.transform.position, GameObject.Find("SentryAlarmBox").transform.position, 2f));
		// One frame runs after the alarm turns on before the siren and the two box lights are
		// checked.
		HostGame.Frames(1);
		Assert.True(siren[0].isPlaying);
		Assert.Equal(Color.red, Play.Npc<AlarmBox>("SentryAlarmBox").m_lightMesh.material.color);
		Assert.Equal(Color.red, Play.Npc<AlarmBox>("CampAlarmBox").m_lightMesh.material.color);
		Assert.Contains("ALERT - INTRUDER IN THE CAMP", Play.Screen());
		Assert.True(Near(GameObject.Find("AlarmGuard").transform.position, GameObject.Find("AlarmSpawnNorth").transform.position, 2f));
		Assert.True(Play.RunUntil(() => siren[1].clip.name == "All guards, an intruder is loose in the camp.", 240));
		// The alarm gets up to 900 frames to switch itself off, and one more frame runs before the
		// siren must have stopped.
		Assert.True(Play.RunUntil(() => !alarm.AlarmOn(), 900));
		HostGame.Frames(1);
		Assert.False(siren[0].isPlaying);
	}

	[Fact]
	public void TheTalkerTalksGivesAMapAndAnswersAChoiceAndAlexOutOfHisCageFollowsThePlayer()
	{
		Play.Start();
		Play.NewGame();
		Play.SubtitlesOn();
		BTVoiceManager talker = Play.Npc<BTVoiceManager>("Talker");
		PlayerInventory inventory = Play.Player().GetComponent<PlayerInventory>();
		// Before any input, the talker must stand within 0.1 m of TalkerPlace.
		Assert.True(Near(talker.transform.position, GameObject.Find("TalkerPlace").transform.position, 0.1f));

		// The approach is 170 frames of W and A, then 66 of W, then facing W before Space opens
		// the talk.
		Play.Creep(170, KeyCode.W, KeyCode.A);
		Play.Creep(66, KeyCode.W);
		Play.Face(KeyCode.W);
		Play.Key(KeyCode.Space, 5);
		Assert.True(HUDManager.GetHudManager().ConversationHeadActive());
		Assert.Contains("Keep your voice down, stranger.", Play.Screen());
		Assert.True(Play.RunUntil(() => inventory.HasTargetQuadrantMap(), 300));
		// M is pressed while the talk is still going. Once it ends, mv_keeAnneSpecialEnding must
		// be set.
		Play.Key(KeyCode.M);
		Assert.True(Play.RunUntil(() => !talker.mv_currentlyTalkingToPlayer, 120));
		Assert.True(Play.Find<MoralitySystem>("CentralSystems").mv_keeAnneSpecialEnding);
		// Two frames run between the end of the first talk and the second Space, which must open
		// the TalkAgain state.
		HostGame.Frames(2);
		Play.Key(KeyCode.Space, 5);
		Assert.Equal(eConversationState.TalkAgain, talker.mv_conversationState);
		Assert.True(Play.RunUntil(() => Play.Screen().Contains("hud_AskAboutGuards"), 120));
		// Alpha1 answers the choice shown, and the answer's line must be on screen right after.
		Play.Key(KeyCode.Alpha1);
		Assert.Contains("The guards change at dawn.", Play.Screen());
		// Talked to once more, the one line of the talk-again branch is spoken again.
		Vector3 here = Play.Player().transform.position;
		// The player backs off south until the talk ends, then walks north to at least the z he
		// left from and faces the talker again.
		Assert.True(Play.Creep(() => !talker.mv_currentlyTalkingToPlayer, 300, KeyCode.S));
		Play.Creep(() => Play.Player().transform.position.z >= here.z, 300, KeyCode.W);
		Play.Face(KeyCode.W);
		Play.Key(KeyCode.Space, 5);
		Assert.True(Play.RunUntil(() => Play.Screen().Contains("What else do you want to know?"), 120));

		// The one the player can ask to follow is Alex: his cage opened, talked to, he is asked and follows.
		BTVoiceManager alex = Play.Npc<BTVoiceManager>("Alex");
		Play.FindAlex();
		Play.Creep(50, KeyCode.S);
		Play.Face(KeyCode.W);
		// The two Space presses are followed by waits of 200 and 120 frames before the follow
		// prompt must show.
		Play.Key(KeyCode.Space, 200);
		Play.Key(KeyCode.Space, 120);
		Assert.Contains("hud_ToHaveFollow", Play.Screen());
		Play.Key(KeyCode.LeftControl, 5);
		Assert.True(alex.mv_followPlayer);
		Assert.Contains("Lead the way.", Play.Screen());
		// After 276 frames walking south, Alex has up to 60 more frames to reach a z below -1.
		Play.Creep(276, KeyCode.S);
		Assert.True(Play.RunUntil(() => alex.transform.position.z < -1f, 60));
	}

	[Fact]
	public void EnemiesWearOneLookInTheirColoursFarOnesAreOptimisedAwayAndTheCrowFlies()
	{
		Play.Start();
		Play.NewGame();
		CharacterModelSwapper worker = Play.Npc<CharacterModelSwapper>("Worker");
		// Single throws unless the worker has exactly one BTEnemyColor among its children.
		BTEnemyColor look = worker.GetComponentsInChildren<BTEnemyColor>().Single();
		Color shirt = look.GetComponent<Renderer>().materials[look.m_shirtMaterialID].color;
		Transform crow = Play.Npc<Transform>("Crow");
		Vector3 before = crow.position;

		// The emotes set at m_whichCharacterToUse must be the very component on the look's object.
		Assert.Same(worker.m_emotesSetList[worker.m_whichCharacterToUse], look.GetComponent<EmotesSet>());
		// The shirt material's colour must be one of the palette entries and equal to the stored
		// colour.
		Assert.Contains(shirt, look.m_shirtColor);
		Assert.Equal(shirt, look.m_shirtColorStored);
		// The Hermit's tree and sight are off while the Watchman's tree is on.
		Assert.False(Play.Npc<BehaviorTree>("Hermit").enabled);
		Assert.False(Play.Npc<BTEnemySight>("Hermit").enabled);
		Assert.True(Play.Npc<BehaviorTree>("Watchman").enabled);
		HostGame.Frames(60);
		// Over 60 frames the crow must move between 2 m and 3.1 m, with its Move bool set.
		Assert.InRange((crow.position - before).magnitude, 2f, 3.1f);
		Assert.True(crow.GetComponent<Animator>().GetBool("Move"));
	}
}
