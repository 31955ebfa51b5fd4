/*
 * Kills an animal on any damage by setting its animator's dead bool, passing a flag to its
 * RandomAudioPlayer and disabling its collider. Awake can make the animal ignore collisions with
 * the player. The save pair stores and restores only the dead flag, and a dead restore replays
 * Kill.
 */
using UnityEngine; 

public class Animal : MonoBehaviour , ISaveDataContainer
{
	public bool m_doPlayerCollision = true;
	private Collider m_collider;
	private bool mv_dead;

	public void Awake()
	{
		m_collider = GetComponent<Collider>();
		// This looks up the Player-tagged object even when the collision is kept, so one must
		// exist when Awake runs.
		Collider playerController = GameObject.FindGameObjectWithTag ("Player").GetComponent<Collider>();
		if(m_collider != null && m_doPlayerCollision == false)
		{
			Physics.IgnoreCollision(m_collider, playerController);
		}
	}

	/// <summary>
	/// The amount and byPlayer values are not read, so any hit is fatal, and the dead flag turns
	/// repeat hits into no-ops.
	/// </summary>
	public void TakeDamage(float amount, bool byPlayer)
	{
		if(mv_dead == false)
		{
			Kill();
		}
	}
	
	public void Kill(bool setDead = false)
	{
		mv_dead = true;

		Animator chickenAnimator = GetComponent<Animator>();
		GameObject centralGo = GameObject.FindGameObjectWithTag("CentralSystems");
		HashIDs hashIDs = centralGo.GetComponent<HashIDs>();
		chickenAnimator.SetBool(hashIDs.deadBool, true);
		RandomAudioPlayer audioPlayer = GetComponent<RandomAudioPlayer>();
		if(audioPlayer != null)
		{
			// A save restore calls Kill(true), so Disable then receives false.
			audioPlayer.Disable(!setDead);
		}
		if(m_collider != null)
		{
			m_collider.enabled = false;
		}
	}

	#region SavingAndRestoring
	public T GetSaveData<T>()
	{
		return Serializer.singleton.GetSerializedData<T>(CreateSaveData ());
	}
	
	protected AnimalSaveData CreateSaveData()
	{
		return new AnimalSaveData(mv_dead);
	}
	
	public void RestoreFromSave<T>(T data)
	{
		AnimalSaveData restoreData = Serializer.singleton.GetDeserializedData<AnimalSaveData, T>(data);
		if(restoreData == null)
		{
			Debug.Log ("Animal.RestoreFromSave: Error, save data passed in cannot cast to AnimalSaveData.  Cannot restore. ");
			return;
		}
		try
		{
			mv_dead = restoreData.m_dead;
			if(mv_dead)
			{
				// Only the flag is saved, so Kill is replayed to bring the animator, audio and
				// collider into the dead state.
				Kill (true);
			}
		}
		catch(System.NullReferenceException nre)
		{
			Debug.Log ("SearchTrunk.RestoreFromSave: Error, tried to restore but some data was null. " + nre.Message);
		}
	}
	#endregion

}

#region SaveClass
[System.Serializable]
public class AnimalSaveData
{
	public bool m_dead;

	public AnimalSaveData()
	{
		
	}
	
	public AnimalSaveData(bool dead)
	{
		m_dead = dead;
	}
}
#endregion
