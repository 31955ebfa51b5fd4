/*
 * Serializable player save data with no fields of its own. SetSaveID writes a behaviour's
 * UniqueSaveID value into the given variable, or -1 when the behaviour is null, has no game object
 * or lacks that component.
 */
using System;
using UnityEngine;

#region Save Data

[System.Serializable]
public class PlayerCoreSaveData
{
	// constructors
	public PlayerCoreSaveData()
	{}
	public PlayerCoreSaveData( int costumeMaterialID)
	{
	}
	
	// functions
	private void SetSaveID( Behaviour behaviour, ref int saveVariable )
	{
		if (behaviour == null)
		{
			saveVariable = -1;
		}
		else
		{
			GameObject go = behaviour.gameObject;
			if (go == null)
			{
				Debug.Log( "PlayerCore.GetSaveID: Error, MonoBehavior has no game object.  " + behaviour.name );
				saveVariable = -1;
			}
			else
			{
				UniqueSaveID id = go.GetComponent<UniqueSaveID>();
				if (id != null)
				{
					saveVariable = id.m_uniqueID;
				}
				else
				{
					Debug.Log( "PlayerCore.GetSaveID: Error, game object is missing UniqueSaveID component.  " + go.name );
					saveVariable = -1;
				}
			}
		}
	}
}

#endregion
