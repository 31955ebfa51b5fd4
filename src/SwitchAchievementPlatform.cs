using UnityEngine;

/// <summary>
/// Stub platform: never awards anything and always reports logged in.
/// </summary>
public class SwitchAchievementPlatform : BaseAchievementPlatform
{
	public SwitchAchievementPlatform()
	{
	}

	public override bool IsLoggedIn()
	{
		// We don't want any updates for Switch
		return true;
	}

	public override void Initialize()
	{
	}

	public override void AwardAchievement( int internalAchievementID, float percentComplete )
	{
		// We don't want any updates for Switch
	}
}
