/*
 * Implements the achievement platform without doing platform work: Initialize and AwardAchievement
 * only log errors, and IsLoggedIn always returns false.
 */
using UnityEngine;

public class SonyAchievementPlatform : BaseAchievementPlatform
{
	public SonyAchievementPlatform()
	{
	}

	public override void Initialize()
	{
		Debug.LogError( "The PSN achievement platform has been initialized, but the platform is not PS4." );
	}

	public override void AwardAchievement( int internalAchievementID, float percentComplete )
	{
		Debug.LogError( "Achievements cannot be awarded on this platform with the PSN achievement platform." );
	}
	
	public override bool IsLoggedIn()
	{
		return false ;
	}
}
