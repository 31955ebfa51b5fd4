/*
 * Serializable snapshot of an enemy's look-at position, held as a Float3.
 */
using System;

[Serializable]
public class EnemyAnimationSaveData
{
	public Float3 m_lookAtPosition;

	public EnemyAnimationSaveData()
	{
	}

	public EnemyAnimationSaveData(UnityEngine.Vector3 lookAtPosition)
	{
		m_lookAtPosition = new Float3(lookAtPosition);
	}
}
