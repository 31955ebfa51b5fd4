using System;
using UnityEngine;



/// <summary>
/// For processing Player data for saving and loading.
/// </summary>
public class PlayerSaver : MonoBehaviour, ISaveDataContainer
{
	/// <summary>
	/// Called when we need to save data.  This will serialize our save-able data and return the result in a way
	/// that can be saved to disk.
	 /// </summary>
	/// <typeparam name="T">The serialized type we are returning (usually string or byte[]).</typeparam>
	public T GetSaveData<T>()
	{
		// Get the serialized version of our save data.
		return( Serializer.singleton.GetSerializedData<T>( this.CreateSaveData(), false ) );
	}

	/// <summary>
	/// Creates save data for this object.
	/// </summary>
	protected PlayerSaverSaveData CreateSaveData()
	{
		// Needs a live object tagged "Player". If there is none this throws, because nothing here
		// catches it.
		GameObject playerObject = GameObject.FindGameObjectWithTag( "Player" );
		Transform t = playerObject.GetComponent<Transform>();
		// The position, rotation and up direction are copied now, so player moves after this call
		// are not in the save.
		return( new PlayerSaverSaveData( t ) );
	}

	/// <summary>
	/// Called when we need to restore data.  We will use the provided save compatible data to do our restoration.
	/// </summary>
	/// <typeparam name="T">Type of restoration data given to us.</typeparam>
	/// <param name="data">Restoration data.</param>
	public void RestoreFromSave<T>( T data )
	{
		// Deserialize the save data.
		PlayerSaverSaveData d = Serializer.singleton.GetDeserializedData<PlayerSaverSaveData, T>( data );

		// Error check to make sure the data given to us is actually the type we expect.  This can happen due
		// to malformed or incorrectly packaged data (external to our class) or if we just used the wrong data.
		if( d == null ) {
			// A payload that does not deserialize stops the restore before the player is touched.
			Debug.LogError( "PlayerSaver.RestoreFromSave: Error, save data passed in cannot cast to " +
				"PlayerSaverSaveData.  Cannot restore. " );
			return;
		}

		try {
			// A missing player object or a null field in the saved data lands in the catch below,
			// and the restore is skipped.
			GameObject playerObject = GameObject.FindGameObjectWithTag( "Player" );
			Transform transform = playerObject.GetComponent<Transform>();
			Vector3 p = d.m_transformPosition.CreateVector3();
			Quaternion r = d.m_transformRotation.CreateQuaternion();
			transform.SetPositionAndRotation( p, r );
			// Assigning up rotates the transform again, so it has to follow SetPositionAndRotation
			// for the saved up direction to be what remains.
			transform.up = d.m_transformUp.CreateVector3();
		}
		catch( NullReferenceException e ) {
			Debug.Log( "PlayerSaver.RestoreFromSave: Error, tried to restore but some data was null. " +
				e.Message );
		}
	}
}
