/*
 * Another platform class that does no platform work: Initialize and AwardAchievement only log
 * errors, and IsLoggedIn always reports not logged in.
 */
using UnityEngine;

public class XboxOneAchievementPlatform : BaseAchievementPlatform
{
	public XboxOneAchievementPlatform()
	{
	}

	public override void Initialize()
	{
		Debug.LogError( "The Xbox achievement platform has been initialized, but the platform is not Xbox One." );
	}

	public override void AwardAchievement( int internalAchievementID, float percentComplete )
	{
		Debug.LogError( "Achievements cannot be awarded on this platform with the Xbox achievement platform." );
	}
	
	public override bool IsLoggedIn()
	{
		return false;
	}
}
