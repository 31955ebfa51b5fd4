/*
 * Drives the game through the host's scene with simulated keys, mouse and pad input, advancing
 * frame by frame. It checks movement, camera, pickups, the trunk and the alarm box, the inventory
 * screen, notes and the map, objectives and tutorial blocks. Every test opens with Play.Start and
 * Play.NewGame, so each begins from a fresh scene with the player at the origin. UseableNames
 * turns the inventory's useable slots into enum names so that lists compare in order, and Vec3Near
 * compares positions within a distance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The play jobs through the host's scene, after a new game: the player starts at the origin facing the trunk.
public class PlayTests
{
	/// <summary>
	/// Maps each useable slot to its object's enum name in slot order, so an assertion checks both
	/// the contents and the order of the list.
	/// </summary>
	static string[] UseableNames(PlayerInventory inventory)
	{
		return inventory.mv_currentUseable.Select(s => s.m_object.m_objectNameEnum.ToString()).ToArray();
	}

	[Fact]
	public void MoveKeysTurnThePlayerAimStrafesTankBacksUpAndTheCameraFollowsSwingsAndZooms()
	{
		Play.Start();
		Play.NewGame();
		GameObject player = Play.Player();
		Animator animator = player.GetComponent<Animator>();
		HashIDs hash = Play.Find<HashIDs>("CentralSystems");
		Transform camera = Camera.main.transform;

		// D with LeftShift turns the player to +x, and the animator's speed reaches the run speed,
		// yet the position stays at the origin because no root motion moves it here.
		Input.SetKey(KeyCode.D, true);
		Input.SetKey(KeyCode.LeftShift, true);
		HostGame.Frames(30);
		Assert.True(player.transform.forward.x > 0.99f);
		Assert.Equal(player.GetComponent<PlayerMovement>().m_runSpeed, animator.GetFloat(hash.speedFloat));
		Assert.Equal(Vector3.zero, player.transform.position);
		Input.SetKey(KeyCode.D, false);
		Input.SetKey(KeyCode.LeftShift, false);
		Play.Hold(20, KeyCode.LeftControl);
		Assert.True(animator.GetBool(hash.lookingBool));

		// The pad's left stick turns the player the other way, to -x, through the same movement as
		// the keys.
		HostGame.Pad(InControl.InputControlType.LeftStickLeft, 30);
		Assert.True(player.transform.forward.x < -0.99f);
		// The mouse goes to screen point (900, 300) before Q is held; the check uses the flat
		// direction to GameInput's analog aim position, so it holds wherever that point lands in
		// the world.
		Input.mousePosition = new Vector3(900f, 300f, 0f);
		Play.Hold(60, KeyCode.Q);
		Vector3 toMouse = Play.Find<GameInput>("CentralSystems").m_analogAimPos - player.transform.position;
		toMouse.y = 0f;
		Assert.True(Vector3.Dot(player.transform.forward, toMouse.normalized) > 0.99f);
		// At one metre a second, 60 frames of strafing left move the player about 1 m along -x,
		// while the camera stays within half a metre of it in x.
		Play.Strafe(KeyCode.A, 60);
		Assert.InRange(player.transform.position.x, -1.05f, -0.95f);
		Assert.InRange(camera.position.x - player.transform.position.x, -0.5f, 0.5f);

		// Escape, Settings, the mouse-movement box and two Escapes return to play with that
		// setting toggled; S then backs the player up by 0.9 to 1.1 along its rear.
		Play.Key(KeyCode.Escape);
		Play.Choose("btnSettings");
		Play.Choose("chkMouseMovement");
		Play.Key(KeyCode.Escape);
		Play.Key(KeyCode.Escape);
		Vector3 before = player.transform.position;
		Play.Hold(40, KeyCode.S);
		Assert.InRange(Vector3.Dot(player.transform.position - before, -player.transform.forward), 0.9f, 1.1f);

		// RightArrow swings the camera more than 5 m to the player's +x side, and Z with 150
		// frames brings the camera's height to between 6.5 and 7.5.
		Play.Hold(60, KeyCode.RightArrow);
		Assert.True(camera.position.x - player.transform.position.x > 5f);
		Play.Key(KeyCode.Z, 150);
		Assert.InRange(camera.position.y, 6.5f, 7.5f);
	}

	[Fact]
	public void TheAlarmBoxRefusesWithoutTheShardTheTrunkGivesOneThenAllAndTheShardDestroysTheBox()
	{
		Play.Start();
		Play.NewGame();
		PlayerInventory inventory = Play.Player().GetComponent<PlayerInventory>();
		// At the start the player faces the trunk, so the HUD offers a search.
		Assert.Contains("hud_ToSearch", Play.Screen());

		// Turned to +x toward the alarm box, a use without the shard is refused with the
		// need-the-shard hint.
		Play.Face(KeyCode.D);
		Play.Key(KeyCode.Space, 5);
		Assert.Contains("hud_NeedMetalShardToDisable", Play.Screen());

		// Back at the trunk, the search lists its three items in this order.
		Play.Face(KeyCode.W);
		Play.Key(KeyCode.Space, 140);
		Assert.Contains("inv_MetalShard\ninv_AlarmWire\ninv_MissionBrochure", Play.Screen());
		// The player stays busy with the trunk until the use animation would have ended: no clips here, so
		// its whole length.
		HostGame.Frames(500);
		// Alpha1 takes the first item alone, the shard; Space then takes the rest, so the wire
		// follows the shard and one note is held.
		Play.Key(KeyCode.Alpha1, 5);
		Assert.Equal(new[] { "MetalShard" }, UseableNames(inventory));
		Play.Key(KeyCode.Space, 5);
		Assert.Equal(new[] { "MetalShard", "AlarmWire" }, UseableNames(inventory));
		Assert.Single(inventory.mv_currentNotes);

		// Facing the box with the shard offers to disable it; using it destroys the box and
		// consumes the shard, leaving only the wire.
		Play.Face(KeyCode.D);
		Assert.Contains("hud_ToDisableWithMetalShard", Play.Screen());
		Play.Key(KeyCode.Space, 5);
		Assert.Contains("alarm_Destroyed", Play.Screen());
		Assert.Equal(new[] { "AlarmWire" }, UseableNames(inventory));
	}

	[Fact]
	public void WalkingThroughTheLanePicksUpEachKindIntoItsListAndSaysSo()
	{
		Play.Start();
		Play.NewGame();
		PlayerInventory inventory = Play.Player().GetComponent<PlayerInventory>();
		// S here moves along -z, down the lane; the bullets read as loaded, not added, while the
		// pistol and banana report their additions in pickup order.
		Play.Strafe(KeyCode.S, 190);
		Assert.Contains("inv_PistolBullets5 invuse_loaded\ninv_Pistol hud_AddedToInventory\ninv_FoodBanana hud_AddedToInventory", Play.Screen());
		// At the lane's end each kind sits in its own list: ammo is counted per gun type, the
		// letter is the only note, the map fills the map slot, and time is left at scale 0.
		Play.Strafe(KeyCode.S, 270);
		Assert.Equal(new[] { "FoodBanana", "Pistol", "Chloroform", "ClothingGuard", "AlarmClock", "none", "YourStuff" }, UseableNames(inventory));
		Assert.Equal(5, inventory.mv_gunAmmoCurrent[(int)eGunType.Pistol]);
		Assert.Equal(eInventoryName.LetterFromHome, inventory.mv_currentNotes.Single().m_object.m_objectNameEnum);
		Assert.Equal(eInventoryName.FreedomTownOutlineMap, inventory.mv_currentMap.m_objectNameEnum);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void TheInventoryScreenPausesTheWorldMovesEquipsAndUsingTheAlarmClockClosesIt()
	{
		Play.Start();
		Play.NewGame();
		PlayerInventory inventory = Play.Player().GetComponent<PlayerInventory>();
		Play.Strafe(KeyCode.S, 320);
		Play.Key(KeyCode.I, 5);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("inv_FoodBanana\ninv_Pistol (5 hud_bullets)\ninv_Chloroform (x2)\ninv_ClothingGuard\ninv_AlarmClock\nhud_Items", Play.Screen());
		// One step down selects the pistol, and Space equips it, so the gun slot fills and the
		// hint turns to unequip.
		Play.Key(KeyCode.S, 5);
		Play.Key(KeyCode.Space, 5);
		Assert.NotNull(inventory.mv_myGun);
		Assert.Contains("hud_ToUnequip", Play.Screen());
		// Three more steps reach the alarm clock; using it closes the inventory, restores time to
		// scale 1, spawns its prop and removes it from the useable list.
		Play.Key(KeyCode.S, 5);
		Play.Key(KeyCode.S, 5);
		Play.Key(KeyCode.S, 5);
		Play.Key(KeyCode.Space, 5);
		Assert.False(HUDManager.GetHudManager().InventoryIsActive());
		Assert.Equal(1f, Time.timeScale);
		Assert.NotNull(GameObject.Find("AlarmClockProp(Clone)"));
		Assert.DoesNotContain("AlarmClock", UseableNames(inventory));
	}

	[Fact]
	public void ANoteOpensToItsPageAndTheMapShowsThePlayerTheHighlightedQuadrantAndMarkers()
	{
		Play.Start();
		Play.NewGame();
		HUDManager hud = HUDManager.GetHudManager();
		// The trunk search and take-all give a note; N opens it on the first note element, and
		// Escape closes it.
		Play.Key(KeyCode.Space, 140);
		Play.Key(KeyCode.Space, 5);
		Play.Key(KeyCode.N, 5);
		Assert.True(hud.m_noteElement[0].gameObject.activeSelf);
		Play.Key(KeyCode.Escape, 5);
		Assert.False(hud.m_noteElement[0].gameObject.activeSelf);

		HostGame.Frames(600);
		Play.Strafe(KeyCode.S, 460);
		// Marker positions are in screen space and are compared within Vec3Near's default
		// tolerance of 0.5.
		Assert.Equal(new Vector3(420f, 300f, 0f), hud.m_mapPlayerMarker.transform.position, new Vec3Near());
		Assert.Equal(new Vector3(700f, 550f, 0f), hud.m_mapAreaMarker.transform.position, new Vec3Near());
		Assert.Equal(new Vector3(420f, 340f, 0f), hud.m_mapMarkerGUIs.Single().m_markerImage.transform.position, new Vec3Near());
		foreach (string text in new[] { "NPC_ALEX", "HUD_INSERTION", "obj_FindAlexLookAtMap", "subobj_FindBillieObjective" })
			Assert.Contains(text, Play.Screen());
	}

	[Fact]
	public void LevelScriptsSetTheObjectivesOnScreenAndATutorialBlockShownOnceIsKeptInTheSettings()
	{
		// Play.Start returns the data folder; passing it to a later Play.Start begins again from
		// the same saved data, so the tutorial flag carries over.
		string data = Play.Start();
		Play.NewGame();
		PlayerInventory inventory = Play.Player().GetComponent<PlayerInventory>();
		Assert.Equal(eMainObjectives.FindAlexOpening, inventory.mv_currentMainObjective);
		Assert.Contains("obj_FindAlexOpening", Play.Screen());
		// Entering the lane sets the single sub-objective, and 200 frames later the alarm-box
		// tutorial block shows.
		Play.Strafe(KeyCode.S, 140);
		Assert.Equal(new[] { eSubObjectives.FindBillieObjective }, inventory.mv_subObjectives);
		Assert.Contains("subobj_FindBillieObjective", Play.Screen());
		HostGame.Frames(200);
		Assert.Contains("tutorialblock_AlarmBoxes", Play.Screen());

		Play.Start(data);
		// The next start has the block marked completed in SavedSettings by its enum index, so the
		// same walk no longer shows it.
		Assert.True(Play.Find<SavedSettings>("GameController").mv_tutorialBlockCompleted[(int)eTutorialTextBlocks.AlarmBoxes]);
		Play.NewGame();
		Play.Strafe(KeyCode.S, 140);
		HostGame.Frames(200);
		Assert.DoesNotContain("tutorialblock_AlarmBoxes", Play.Screen());
	}

	[Fact]
	public void EnteringTheLaneShowsTheHiddenCrateOneBarrelIsLeftAndTheFindableCoreFillsTheTrunk()
	{
		Play.Start();
		Play.NewGame();
		Assert.Null(GameObject.Find("HiddenCrate"));
		// Exactly one of the two barrels exists at the start.
		Assert.Single(new[] { "BarrelA", "BarrelB" }, name => GameObject.Find(name) != null);
		Play.Strafe(KeyCode.S, 140);
		Assert.NotNull(GameObject.Find("HiddenCrate"));
		Assert.Null(GameObject.Find("LaneScript"));

		Play.Strafe(KeyCode.W, 140);
		Play.Face(KeyCode.W);
		Play.Key(KeyCode.Space, 140);
		Assert.Contains("inv_MissionBrochure", Play.Screen());
	}

	[Fact]
	public void ATrunkUsagePointStandsThePlayerInFrontOfItInItsOwnAxesAndWithoutOneThePlayerStays()
	{
		Play.Start();
		Play.NewGame();
		Transform player = Play.Player().transform;
		// With a usage point, using the trunk stands the player at (0, 0, 0.8), within 0.05.
		Play.Key(KeyCode.Space, 30);
		Assert.Equal(new Vector3(0f, 0f, 0.8f), player.position, new Vec3Near(0.05f));

		Play.Start();
		Play.NewGame();
		player = Play.Player().transform;
		// On a fresh scene with the usage point turned off, the use still makes the player busy,
		// but the position stays exactly at the origin.
		GameObject.Find("Trunk").GetComponent<SearchTrunk>().m_hasUsagePoint = false;
		Play.Key(KeyCode.Space, 30);
		Assert.True(player.GetComponent<PlayerCore>().PlayerIsBusy());
		Assert.Equal(Vector3.zero, player.position);
	}

	[Fact]
	public void ATutorialBlockGivenNoDurationStaysForTheBlockDuration()
	{
		Play.Start();
		Play.NewGame();
		Play.Strafe(KeyCode.S, 260);
		HostGame.Frames(100);
		Play.Key(KeyCode.I, 5);
		// Three steps down from the banana select the guard clothing, following the list order
		// seen in the lane test; the 600 frames after Escape show the costume block still up.
		for (int i = 0; i < 3; i++) Play.Key(KeyCode.S, 5);
		Play.Key(KeyCode.Space, 5);
		Play.Key(KeyCode.Escape, 5);
		HostGame.Frames(600);
		Assert.Contains("tutorialblock_Costumes", Play.Screen());
	}

	/// <summary>
	/// Two vectors count as equal when their difference is at most the tolerance long, 0.5 by
	/// default unless given. GetHashCode returns a constant, so every pair is settled by Equals.
	/// </summary>
	class Vec3Near : System.Collections.Generic.IEqualityComparer<Vector3>
	{
		readonly float m_tolerance;
		public Vec3Near(float tolerance = 0.5f) { m_tolerance = tolerance; }
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= m_tolerance; }
		public int GetHashCode(Vector3 v) { return 0; }
	}
}
