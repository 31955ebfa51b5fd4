/*
 * Awards achievements through Steamworks by mapping an internal integer ID to a Steam achievement
 * name from a fixed table. AwardAchievement does nothing until SteamManager reports
 * initialization, and it logs and returns on an ID outside the table. Otherwise it sets the
 * achievement and stores stats so the change is sent. IsLoggedIn reports whether the Steam client
 * is running, and Initialize does nothing.
 */
using UnityEngine;

public class SteamAchievementPlatform : BaseAchievementPlatform
{
	/// <summary>
	/// An entry's position is its internal ID, so entries must not be reordered; the 48 entries
	/// give valid IDs 0 to 47.
	/// </summary>
	protected string[] m_achievementIDs =
	{
		"CDA_010_010_AlexMet",
		"CDA_010_020_IsaacTalked",
		"CDA_010_030_RebeccaTalked",
		"CDA_010_040_Billie",
		"CDA_010_050_BillieQuest",
		"CDA_010_060_Charles",
		"CDA_010_070_CharlesQuest",
		"CDA_010_080_KeeAnne",
		"CDA_010_090_KeeAnneQuest",
		"CDA_010_100_Scooter",
		"CDA_010_110_ScooterFreed",
		"CDA_010_120_Theresa",
		"CDA_010_130_TheresaQuest",
		"CDA_020_010_Chapels",
		"CDA_020_020_Sticks",
		"CDA_020_030_Pits",
		"CDA_020_040_SecretMedical",
		"CDA_020_050_EmptyGrave",
		"CDA_020_060_Endurance",
		"CDA_030_010_Finished",
		"CDA_030_030_FinishedMany",
		"CDA_030_040_FinishedAllStarts",
		"CDA_030_050_FinishedLifesaver",
		"CDA_030_060_Ghost",
		"CDA_030_070_QuickGame",
		"CDA_030_080_HardFinish",
		"CDA_030_090_ImpossibleFinish",
		"CDA_030_100_NoGun",
		"CDA_030_110_StartSeveralGames",
		"CDA_040_010_MapUpgrade",
		"CDA_040_030_AllPins",
		"CDA_040_040_SomeNotes",
		"CDA_040_050_LotsOfNotes",
		"CDA_040_060_WoreDisguises",
		"CDA_040_070_FiredWeapons",
		"CDA_050_020_Takedown",
		"CDA_050_030_TakedownMany",
		"CDA_050_040_Distract",
		"CDA_050_050_DistractMany",
		"CDA_050_060_Stickup",
		"CDA_050_070_StickupMulti",
		"CDA_050_080_Captured",
		"CDA_050_090_CapturedMore",
		"CDA_050_100_HidBody",
		"CDA_050_110_HidBodyMore",
		"CDA_050_130_ManyAlarms",
		"CDA_050_140_DestroyAlarm",
		"CDA_050_150_FreedPeople"
	};
	
	public SteamAchievementPlatform()
	{
	}

	public override bool IsLoggedIn()
	{
		return Steamworks.SteamAPI.IsSteamRunning();
	}

	public override void Initialize()
	{
	}

	public override void AwardAchievement( int internalAchievementID, float percentComplete )
	{
		if( !SteamManager.m_SteamInitialized )
		{
			return;
		}

		string achievementString = string.Empty;
		try
		{
			// A negative ID, or one of 48 or more, throws IndexOutOfRangeException, which is
			// caught below.
			achievementString = m_achievementIDs[ internalAchievementID ];
		}
		catch( System.IndexOutOfRangeException )
		{
			Debug.LogError( "Invalid achievement ID: " + internalAchievementID );
			return;
		}
		catch( System.Exception error )
		{
			Debug.LogError( error );
			return;
		}

		Debug.Log( "SteamAchievementPlatform: id=" + internalAchievementID + ", string=" + achievementString );

		Steamworks.SteamUserStats.SetAchievement( achievementString );
		// SetAchievement changes only the local state; StoreStats sends it to Steam.
		Steamworks.SteamUserStats.StoreStats();
	}
}
