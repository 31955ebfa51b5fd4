/*
 * Each test starts the host with Play.Start, begins a new game with or without a weapon, and then
 * drives the player by input alone: walks aimed at a point, keys held for a number of frames, and
 * stretches of frames run through HostGame. Assertions read game state back from components found
 * by tag or by object name. The lookup helpers search again on every call instead of caching. That
 * is why, after the scene reload in the death test, they return the new objects.
 */
using UnityEngine;
using Xunit;

// The combat jobs played from the host's start: shooting, takedowns, shove, stick-up and rock, carrying a body,
// health, death and capture (the world of host/WorldCombat.cs, east of the spawn point).
public class CombatTests
{
	static GameObject Player { get { return GameObject.FindGameObjectWithTag(Tags.player); } }
	static T Central<T>() { return GameObject.FindGameObjectWithTag(Tags.centralSystems).GetComponent<T>(); }
	static SavedSettings Settings { get { return GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<SavedSettings>(); } }
	static GameObject Guard(string name) { return GameObject.Find(name); }

	[Fact]
	public void TwoAimedPistolShotsKillTheGuardTheEmptyGunClicksAndADartKnocksOut()
	{
		Play.Start();
		Play.NewGameArmed();
		PlayerInventory inventory = Player.GetComponent<PlayerInventory>();
		HUDManager hud = Play.Find<HUDManager>(Tags.HUD);
		BTEnemyCore guard = Guard("GuardEast").GetComponent<BTEnemyCore>();
		Play.MouseAt(guard.transform.position);
		// The right mouse button is held for 20 frames before the first click and stays held
		// across all three left clicks. It is released only after the empty-gun click has been
		// checked.
		Input.SetKey(KeyCode.Mouse1, true);
		HostGame.Frames(20);
		Play.Key(KeyCode.Mouse0);
		// The HUD count carries a leading space. After the first of the two rounds it reads " 1",
		// and after the second " 0".
		Assert.Equal(" 1", hud.m_ammoCount.text);
		Assert.False(guard.IsUnconsciousOrDead());
		// The first shot does not down the guard, but it already sets the alarm system's
		// player-gunfire time above zero.
		Assert.True(Central<AlarmSystem>().mv_playerRelatedGunfireTime > 0f);
		Play.Key(KeyCode.Mouse0);
		Assert.True(guard.IsKilledByPlayer());
		Assert.Equal(" 0", hud.m_ammoCount.text);
		Play.Key(KeyCode.Mouse0);
		// A third click with no rounds left plays the inventory's empty-gun clip through the
		// player's general audio source.
		Assert.Same(inventory.m_gunEmptyClip, Player.GetComponent<PlayerCore>().m_myGeneralAudioSource.clip);
		Input.SetKey(KeyCode.Mouse1, false);

		BTEnemyCore north = Guard("GuardNorth").GetComponent<BTEnemyCore>();
		Play.AimWalk(north.transform.position, KeyCode.W, 90);
		// These presses go one at a time through HostGame.Press. After them, the next shot leaves
		// North unconscious rather than killed, and the HUD reads " 1" again.
		foreach (KeyCode key in new KeyCode[] { KeyCode.I, KeyCode.S, KeyCode.Space, KeyCode.I })
			HostGame.Press(key);
		Play.MouseAt(north.transform.position);
		Input.SetKey(KeyCode.Mouse1, true);
		HostGame.Frames(20);
		Play.Key(KeyCode.Mouse0);
		Assert.True(north.IsUnconscious());
		Assert.Equal(" 1", hud.m_ammoCount.text);
	}

	[Fact]
	public void ChloroformKeepsTheGuardOutTwiceAsLongThenTheLethalTakedownKillsHim()
	{
		Play.Start();
		Play.NewGameArmed();
		BTEnemyCore guard = Guard("GuardEast").GetComponent<BTEnemyCore>();
		Play.AimWalk(guard.transform.position, KeyCode.D, 60);
		Play.Key(KeyCode.E);
		// The takedown on E uses one chloroform, leaving 1, and the saved settings count it as the
		// first takedown.
		int chloroformLeft;
		Player.GetComponent<PlayerInventory>().FindEquippedChloroform(out chloroformLeft);
		Assert.Equal(1, chloroformLeft);
		Assert.Equal(1, Settings.mv_takedownCount);
		// The checks only bound the knockout in frames: the guard is still out after 300 and up
		// again by 420. A further 180 frames pass before F performs the lethal takedown, which
		// raises the count to 2.
		HostGame.Frames(60 * 5);
		Assert.True(guard.IsUnconscious());
		HostGame.Frames(60 * 2);
		Assert.False(guard.IsUnconsciousOrDead());
		HostGame.Frames(60 * 3);
		Play.Key(KeyCode.F);
		Assert.True(guard.IsKilledByPlayer());
		Assert.Equal(2, Settings.mv_takedownCount);
	}

	[Fact]
	public void ARockOnTheWallIsHeardByTheGuardInRangeOnly()
	{
		Play.Start();
		Play.NewGame();
		BTEnemySight north = Guard("GuardNorth").GetComponent<BTEnemySight>();
		BTEnemySight east = Guard("GuardEast").GetComponent<BTEnemySight>();
		// R is held for 60 frames. Assert.Equal with precision 0 rounds both sides to whole
		// numbers, so a last-sighting z from about 11.5 to 12.5 passes. The east guard must not
		// start investigating.
		Play.Key(KeyCode.R, 60);
		Assert.True(north.Investigating());
		Assert.Equal(12f, north.mv_personalLastSighting.z, 0);
		Assert.False(east.Investigating());
	}

	[Fact]
	public void TheGuardShovesTheUnarmedPlayerWhoWalksUpToHim()
	{
		Play.Start();
		Play.NewGame();
		GameObject guard = Guard("GuardNorth");
		// The player first walks east to x = 20 for 250 frames, then straight at North. The same
		// 246-frame walk made with a weapon ends in a stick-up in the next test instead of a
		// shove.
		Play.AimWalk(new Vector3(20f, 0f, 0f), KeyCode.D, 250);
		Play.AimWalk(guard.transform.position, KeyCode.W, 246);
		PlayerCore core = Player.GetComponent<PlayerCore>();
		Assert.True(core.PlayerIsBusyDoingBadThing());
		Assert.True(guard.GetComponent<BTEnemyCore>().IsStartled());
		Assert.StartsWith("Shoved", core.m_myGeneralAudioSource.clip.name);
	}

	[Fact]
	public void TheGuardPutsHisHandsUpToAnAimedGunAndIsSearchedStanding()
	{
		Play.Start();
		Play.NewGameArmed();
		GameObject guard = Guard("GuardNorth");
		Play.AimWalk(guard.transform.position, KeyCode.W, 246);
		Assert.True(guard.GetComponent<BTEnemySight>().InStickUp());
		// Space and then Alpha1 during the stick-up count one search and add a banana to the
		// current useable slots, with no takedown pressed first.
		Play.Key(KeyCode.Space);
		Play.Key(KeyCode.Alpha1);
		Assert.Equal(1, Settings.mv_stickUpSearchCount);
		Assert.Contains(Player.GetComponent<PlayerInventory>().mv_currentUseable, slot => slot.m_object.m_objectNameEnum == eInventoryName.FoodBanana);
	}

	[Fact]
	public void TheKilledGuardIsCarriedStashedInTheTrunkRetrievedAndDropped()
	{
		Play.Start();
		Play.NewGameArmed();
		BTEnemyCore guard = Guard("GuardEast").GetComponent<BTEnemyCore>();
		SearchTrunk trunk = GameObject.Find("StashTrunk").GetComponent<SearchTrunk>();
		PlayerMovement movement = Player.GetComponent<PlayerMovement>();
		Play.AimWalk(guard.transform.position, KeyCode.D, 60);
		// F held for 600 frames kills the guard. E then picks the body up, which deactivates the
		// guard and spawns a carried-body clone.
		Play.Key(KeyCode.F, 600);
		Play.Key(KeyCode.E);
		Assert.True(movement.CarryingThisNPC(guard.gameObject));
		Assert.False(guard.gameObject.activeSelf);
		// The true argument lets GetComponentInChildren search inactive objects, and the guard now
		// is one. The clone's first material must carry the guard's stored shirt colour.
		Assert.Equal(guard.GetComponentInChildren<BTEnemyColor>(true).m_shirtColorStored,
			GameObject.Find("CarriedBody(Clone)").GetComponentInChildren<Renderer>().materials[0].color);

		Play.AimWalk(trunk.transform.position, KeyCode.S, 70);
		Play.Key(KeyCode.E);
		Assert.True(trunk.HasHiddenBody());
		Assert.False(movement.CarryingBody());
		Assert.Equal(1, Settings.mv_hidBodyCount);
		// A second E at the trunk takes the body back out. Space then drops it and reactivates the
		// dead guard.
		Play.Key(KeyCode.E);
		Assert.True(movement.CarryingThisNPC(guard.gameObject));
		Play.Key(KeyCode.Space);
		Assert.False(movement.CarryingBody());
		Assert.True(guard.gameObject.activeSelf && guard.IsDead());
		// xUnit compares Vector3 through IEquatable.Equals, which is exact per field rather than
		// the 1e-5 tolerance of ==. The body must therefore land exactly on the player's position.
		Assert.Equal(Player.transform.position, guard.transform.position);
	}

	[Fact]
	public void TheKilledGuardStashedInTheEmptiedClosedCageStaysInItWhenItCloses()
	{
		Play.Start();
		Play.NewGame();
		InteractiveCage cage = GameObject.Find("Cage").GetComponent<InteractiveCage>();
		PlayerCore core = Player.GetComponent<PlayerCore>();
		Play.Face(KeyCode.A);
		Play.Key(KeyCode.Space, 120);      // open: the one inside is let out
		Play.RunUntil(() => !core.PlayerIsBusy(), 1000);
		Play.Key(KeyCode.Space, 120);      // and closed again, empty
		Play.RunUntil(() => !core.PlayerIsBusy(), 1000);
		// Arming comes only after the cage has been emptied and shut again, so the carried body
		// goes into a closed, empty cage.
		Play.Arm();
		BTEnemyCore guard = Guard("GuardEast").GetComponent<BTEnemyCore>();
		Play.AimWalk(guard.transform.position, KeyCode.D, 60);
		Play.Key(KeyCode.F, 600);
		Play.Key(KeyCode.E);
		Assert.True(Player.GetComponent<PlayerMovement>().CarryingThisNPC(guard.gameObject));
		Play.AimWalk(cage.transform.position, KeyCode.A, 400);
		// E is held for 240 frames at the cage. The guard must end captured and placed exactly on
		// the cage's position.
		Play.Key(KeyCode.E, 240);
		Assert.True(guard.IsCaptured());
		Assert.Equal(cage.transform.position, guard.transform.position);
	}

	[Fact]
	public void TheArmedGuardShootsThePlayerTheHealthKitHealsByDifficultyAndDeathReloadsTheScene()
	{
		Play.Start();
		Play.NewGameArmed();
		PlayerHealth health = Player.GetComponent<PlayerHealth>();
		HUDManager hud = Play.Find<HUDManager>(Tags.HUD);
		GameObject gameController = GameObject.FindGameObjectWithTag(Tags.gameController);
		Play.AimWalk(Guard("GuardSouth").transform.position, KeyCode.S, 200);
		// After 80 frames near the armed south guard, health is 20. The HUD slider shows this as
		// 20/30, checked to three decimals (0.667).
		HostGame.Frames(80);
		Assert.Equal(20f, health.GetHealth());
		Assert.Equal(20f / 30f, hud.m_healthSlider.value, 3);
		Play.Key(KeyCode.I);
		Play.Key(KeyCode.S);
		Play.Key(KeyCode.Space);
		Assert.Equal(25f, health.GetHealth());
		Play.Key(KeyCode.I);

		// Left near the guard for 240 more frames, the player dies. Up to 1200 further frames are
		// allowed for the death text to appear, by which point the black screen must be at 0.95
		// alpha or more.
		HostGame.Frames(60 * 4);
		Assert.True(health.IsPlayerDead());
		Play.RunUntil(() => Play.Screen().Contains("youDiedString1PreAlex"), 60 * 20);
		Assert.True(Play.Find<UIController>(Tags.UISystem).m_blackScreenCanvas.alpha >= 0.95f);
		// Holding Escape for 60 frames brings back the menu. The player's PlayerHealth is then a
		// new instance, while the game-controller object is the same one and is still the only
		// one.
		Play.Key(KeyCode.Escape, 60);
		Assert.Contains("New Game", Play.Screen());
		Assert.NotSame(health, Player.GetComponent<PlayerHealth>());
		Assert.Same(gameController, GameObject.FindGameObjectWithTag(Tags.gameController));
		Assert.Single(GameObject.FindGameObjectsWithTag(Tags.gameController));
	}

	[Fact]
	public void AfterTheTutorialSectionADeadPlayerIsCapturedWithHalfHealthLaterInTheDay()
	{
		Play.Start();
		Play.NewGameArmed();
		PlayerHealth health = Player.GetComponent<PlayerHealth>();
		GameObject guard = Guard("GuardSouth");
		Play.AimWalk(guard.transform.position, KeyCode.A, 60);
		Play.AimWalk(guard.transform.position, KeyCode.S, 220);
		Assert.True(Settings.m_completedTutorialSection);
		HostGame.Frames(60 * 4);
		Assert.True(health.IsPlayerDead());
		// 480 frames after death, the player is alive at CaptureStart with 15 health, half the 30
		// that the slider scale implies. The time-of-day manager shows 180 extra time.
		HostGame.Frames(60 * 8);
		Assert.False(health.IsPlayerDead());
		Assert.Equal(15f, health.GetHealth());
		Assert.Equal(GameObject.Find("CaptureStart").transform.position, Player.transform.position);
		Assert.Equal(180f, Central<TimeOfDayManager>().GetSaveData<TimeOfDayManagerSaveData>().m_extraTime);
	}
}
