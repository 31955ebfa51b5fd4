/*
 * Precomputes Animator hash IDs in Awake so other components can set parameters and compare states
 * by int instead of by string. The fields fall into groups: full state paths such as
 * "BaseLayer.Dying", bare parameter names such as "Dead", dead and tied prop poses, and animal
 * parameters. Each field is assigned once and never changed afterwards. Until Awake runs, every
 * field is 0, so readers must not use them before this component has woken. The strings, not the
 * field names, decide what each hash matches in an Animator controller.
 */
using UnityEngine;

public class HashIDs : MonoBehaviour
{
	/// <summary>
	/// State fields hash full "Layer.State" paths, so they compare with the full-path hash Unity
	/// reports for the current state, not with the short state-name hash.
	/// </summary>
	public int dyingState;
	public int dyingInCageState;
	public int idleState;
    public int playerSubdueEnemyState;
    public int playerSubdueEnemySlowState;
    public int playerShoveEnemyState;
    public int playerShovedByEnemyState;
    /// <summary>
    /// Most state paths sit on BaseLayer; useObjectSimpleState uses UpperBodyLayer, so it must be
    /// checked against that layer's state info.
    /// </summary>
    public int useObjectState;
	public int useObjectSlowState;
	public int useObjectSimpleState;
	public int searchBodyState;
	public int searchDeskState;
	public int hideClosetState;
	public int unhideClosetState;
	public int hideTrunkState;
	public int unhideTrunkState;
	public int enemyStartledState;
	public int enemyShovingState;

	/// <summary>
	/// Parameter hashes use bare names, which must match the controller's parameter names exactly,
	/// including case; a misspelled string yields a hash that matches nothing and no error is
	/// raised.
	/// </summary>
	public int deadBool;
	public int deadInCageBool;
	/// <summary>
	/// Although grouped with parameters, locomotionState and firingRifleState hash full BaseLayer
	/// state paths like the fields above.
	/// </summary>
	public int locomotionState;
	public int firingRifleState;
	public int speedFloat;
	public int sneakingBool;
	public int lookingBool;
	public int tossBool;
	public int playerAimingPistolBool;
	public int playerAimingRifleBool;
	public int playerAimingKnifeBool;
	public int targetInShootingRangePistolBool;
	public int targetInShootingRangeRifleBool;
	public int animateWeaponBool;
	public int shotFloat;
	public int aimWeightFloat;
	public int angularSpeedFloat;
	public int openBool;
    public int subduedBool;
    public int takeDownDartBool;
	public int chokeBool;
	public int killBool;
	public int killForwardBool;
	public int killInCageBool;
	public int guardingBool;
	public int hoeingBool;
	public int useBoxBool;
	public int handsUpBool;
	public int rifleUpperBodyBool;
	public int preachBool;
	public int prayBool;
	public int prayPraiseBool;
	public int rifleIdleBool;
	public int conversationBool;
	public int conversationUrgentBool;
	public int coweringBool;
	public int fidgetBool;
	public int upsetBool;
	public int hammeringBool;
	public int kneelingBool;
	public int intimidatedHeadDownBool;
	public int threatenPistolBool;
	public int workAtTableBool;
	public int alertedBool;
	public int readBool;
	public int revolutionaryFistRaisedBool;
	public int workTiredBool;
	public int lyingDownBool;
	public int lyingDownHandOnBellyBool;
	public int lyingDownOnSideBool;
	public int startledBool;
    public int shovedBool;
    public int shovingBool;
    public int subduingBool;
    public int subduingSlowBool;
    public int useObjectBool;
	public int useObjectSlowBool;
	public int useObjectMobileBool;
	public int useObjectSimpleBool;
	public int searchBodyBool;
	public int searchDeskBool;
	public int hideClosetBool;
	public int unhideClosetBool;
	public int hideTrunkBool;
	public int unhideTrunkBool;

	/// <summary>
	/// Pose hashes for dead or tied props, hashed from bare names like the parameters.
	/// </summary>
	public int propDeadFaceUp;
	public int propDeadFaceDown;
	public int propDeadCage;
	public int propDeadSpreadEagle;
	public int propTiedToPost;
	public int propTiedToPostStanding;

	/// <summary>
	/// These hash bare "Idle", "Move" and "Die"; "Idle" differs from idleState's "BaseLayer.Idle",
	/// so the two hashes are not interchangeable.
	/// </summary>
	public int animalIdleBool;
	public int animalMoveBool;
	public int animalDieBool;

	/// <summary>
	/// Runs in Awake so every hash is set before any other component's Start reads it; each
	/// assignment is independent, so their order does not matter.
	/// </summary>
	void Awake ()
	{
		dyingState = Animator.StringToHash("BaseLayer.Dying");
		dyingInCageState = Animator.StringToHash("BaseLayer.DyingInCage");
		idleState = Animator.StringToHash("BaseLayer.Idle");
        // The field name and the state string differ here ("ChokeEnemy"), as they do for
        // enemyStartledState ("Shoved"); the string is what the Animator matches.
        playerSubdueEnemyState = Animator.StringToHash("BaseLayer.ChokeEnemy");
        playerSubdueEnemySlowState = Animator.StringToHash("BaseLayer.SubdueEnemyNonLethal");
        playerShoveEnemyState = Animator.StringToHash("BaseLayer.ShoveEnemy");
        playerShovedByEnemyState = Animator.StringToHash("BaseLayer.ShovedByEnemy");
        useObjectState = Animator.StringToHash("BaseLayer.UseObject");
		useObjectSlowState = Animator.StringToHash("BaseLayer.UseObjectSlow");
		useObjectSimpleState = Animator.StringToHash("UpperBodyLayer.UseObjectSimple");
		searchBodyState = Animator.StringToHash("BaseLayer.SearchBody");
		searchDeskState = Animator.StringToHash("BaseLayer.SearchDesk");
		hideClosetState = Animator.StringToHash("BaseLayer.HideCloset");
		unhideClosetState = Animator.StringToHash("BaseLayer.UnhideCloset");
		hideTrunkState = Animator.StringToHash("BaseLayer.HideTrunk");
		unhideTrunkState = Animator.StringToHash("BaseLayer.UnhideTrunk");
        enemyStartledState = Animator.StringToHash("BaseLayer.Shoved");
        enemyShovingState = Animator.StringToHash("BaseLayer.Shoving");

		// Hashes are computed from the string alone, so the same name gives the same int in every
		// controller using that parameter.
		deadBool = Animator.StringToHash("Dead");
		deadInCageBool = Animator.StringToHash("DeadInCage");
		locomotionState = Animator.StringToHash("BaseLayer.Locomotion");
		firingRifleState = Animator.StringToHash("BaseLayer.RifleShoot");
		speedFloat = Animator.StringToHash("Speed");
		sneakingBool = Animator.StringToHash("Sneaking");
		lookingBool = Animator.StringToHash("Looking");
		tossBool = Animator.StringToHash("Toss");
		playerAimingPistolBool = Animator.StringToHash ("AimingPistol");
		playerAimingRifleBool = Animator.StringToHash ("AimingRifle");
		playerAimingKnifeBool = Animator.StringToHash("AimingKnife");
		animateWeaponBool = Animator.StringToHash("AnimateWeapon");
		targetInShootingRangePistolBool = Animator.StringToHash ("PlayerInShootingRangePistol");
		targetInShootingRangeRifleBool = Animator.StringToHash ("PlayerInShootingRangeRifle");
		shotFloat = Animator.StringToHash ("Shot");
		aimWeightFloat = Animator.StringToHash ("AimWeight");
		angularSpeedFloat = Animator.StringToHash("AngularSpeed");
        openBool = Animator.StringToHash("Open");
        subduedBool = Animator.StringToHash("Subdued");
		takeDownDartBool = Animator.StringToHash("TakeDownDart");
		chokeBool = Animator.StringToHash("Choke");
		killBool = Animator.StringToHash("Kill");
		killForwardBool = Animator.StringToHash("KillForward");
		killInCageBool = Animator.StringToHash("KillInCage");

		guardingBool = Animator.StringToHash("Guarding");
		hoeingBool = Animator.StringToHash("Hoeing");
		useBoxBool = Animator.StringToHash("UseBox");
		handsUpBool = Animator.StringToHash("HandsUp");
		rifleUpperBodyBool = Animator.StringToHash("RifleUpperBody");
		preachBool = Animator.StringToHash("Preach");
		prayBool = Animator.StringToHash("Pray");
		prayPraiseBool = Animator.StringToHash("PrayPraise");
		rifleIdleBool = Animator.StringToHash("RifleIdle");
		conversationBool = Animator.StringToHash("Conversation");
		conversationUrgentBool = Animator.StringToHash("ConversationUrgent");
		coweringBool = Animator.StringToHash("Cowering");
		fidgetBool = Animator.StringToHash("Fidget");
		upsetBool = Animator.StringToHash("Upset");
		hammeringBool = Animator.StringToHash("Hammering");
		kneelingBool = Animator.StringToHash("Kneeling");
		intimidatedHeadDownBool = Animator.StringToHash("IntimidatedHeadDown");
		threatenPistolBool = Animator.StringToHash("ThreatenPistol");
		workAtTableBool = Animator.StringToHash("WorkAtTable");
		alertedBool = Animator.StringToHash("Alerted");
		readBool = Animator.StringToHash("Read");
		revolutionaryFistRaisedBool = Animator.StringToHash("RevolutionaryFistRaised");
		workTiredBool = Animator.StringToHash("WorkTired");
		lyingDownBool = Animator.StringToHash("LyingDown");
		lyingDownHandOnBellyBool = Animator.StringToHash("LyingDownHandOnBelly");
		lyingDownOnSideBool = Animator.StringToHash("LyingDownOnSide");
		startledBool = Animator.StringToHash("Startled");

        // Subduing, shoving and object-use parameters pair with the state paths above, such as
        // "Shoved" here and "BaseLayer.Shoved" for enemyStartledState; one is a parameter and the
        // other a state, with different hashes.
        subduingBool = Animator.StringToHash("Subduing");
		shovingBool = Animator.StringToHash("Shoving");
		shovedBool = Animator.StringToHash("Shoved");
        subduingSlowBool = Animator.StringToHash("SubduingSlow");
        useObjectBool = Animator.StringToHash("UseObject");
		useObjectSlowBool = Animator.StringToHash("UseObjectSlow");
		useObjectMobileBool = Animator.StringToHash("UseObjectMobile");
		useObjectSimpleBool = Animator.StringToHash("UseObjectSimple");
		searchBodyBool = Animator.StringToHash("SearchBody");
		searchDeskBool = Animator.StringToHash("SearchDesk");
		hideClosetBool = Animator.StringToHash("HideCloset");
		unhideClosetBool = Animator.StringToHash("UnhideCloset");
		hideTrunkBool = Animator.StringToHash("HideTrunk");
		unhideTrunkBool = Animator.StringToHash("UnhideTrunk");
			
		propDeadFaceUp = Animator.StringToHash("DeadFaceUp");
		propDeadFaceDown = Animator.StringToHash("DeadFaceDown");
		propDeadCage = Animator.StringToHash("DeadCage");
		propDeadSpreadEagle = Animator.StringToHash("DeadSpreadEagle");
		propTiedToPost = Animator.StringToHash("TiedToPost");
		propTiedToPostStanding = Animator.StringToHash("TiedToPostStanding");

		animalIdleBool = Animator.StringToHash("Idle");
		animalMoveBool = Animator.StringToHash("Move");
		animalDieBool = Animator.StringToHash("Die");
	}
}
