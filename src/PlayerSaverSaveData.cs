using System;
using UnityEngine;

[Serializable]
public class PlayerSaverSaveData
{
	public Float3 m_transformPosition;
	public Float4 m_transformRotation;
	public Float3 m_transformUp;

	/// <summary>
	/// No-arg constructor used for deserialization.
	/// </summary>
	public PlayerSaverSaveData()
		: base()
	{
	}

	/// <summary>
	/// Constructor for serialization.
	/// </summary>
	/// <param name="playerTransform">The player's Transform.</param>
	public PlayerSaverSaveData( Transform playerTransform )
		: base()
	{
		// Each value is copied into a Float3 or Float4 field. The up direction is stored apart
		// from the rotation it comes from.
		this.m_transformPosition = new Float3( playerTransform.position );
		this.m_transformRotation = new Float4( playerTransform.rotation );
		this.m_transformUp = new Float3( playerTransform.up );
	}
}
