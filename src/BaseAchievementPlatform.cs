using UnityEngine;

/// <summary>
/// Shared interface for each storefront or console achievement service.
/// </summary>
public abstract class BaseAchievementPlatform
{
	public abstract void Initialize();
	/// <summary>
	/// percentComplete is part of the signature but may be ignored by a platform.
	/// </summary>
	public abstract void AwardAchievement( int internalAchievementID, float percentComplete );
	public abstract bool IsLoggedIn();

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
