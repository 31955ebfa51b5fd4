/*
 * Forwards root-motion callbacks and animation sound events from the animated model to the
 * BTEnemyAnimation on this object or a parent.
 */
using UnityEngine;

public class BTEnemyAnimHelper : MonoBehaviour
{
	private BTEnemyAnimation m_enemyAnim;

	private void Start()
	{
		m_enemyAnim = GetComponentInParent<BTEnemyAnimation>();
	}

	private void OnAnimatorMove()
	{
		if (m_enemyAnim != null)
		{
			m_enemyAnim.OnAnimatorMove();
		}
	}

	public void HammerSound(string s)
	{
		if (m_enemyAnim != null)
		{
			m_enemyAnim.PlaySound();
		}
	}
}
