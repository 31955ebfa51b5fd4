/*
 * Describes one node of an AI waypoint graph: its outgoing links, an optional random delay, an
 * activity with a target and facing, side actions, and two dialog pools dealt in shuffled order.
 * Walkers step with GetNextWaypointSet, which picks a random link, and read the delay and
 * activity. For dialog, Awake creates lists only for non-empty arrays, Start fills and shuffles
 * them, and GetAudioClipToPlay deals clips and reshuffles when a pool runs out. For gizmos,
 * selection draws the whole reachable graph, and a per-pass flag stops revisits so cycles end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WaypointSet : MonoBehaviour 
{
	public Transform[] m_nextWaypoints;
	[Tooltip("Set to -1 for infinite, 0 to do nothing")]
	public float m_waypointDelay = 0;
	/// <summary>
	/// The value -1 turns off randomising between this minimum and m_waypointDelay.
	/// </summary>
	public float m_waypointDelayMin = -1;
	public eAIActivity m_waypointActivity;
	public float m_activityAccuracy = -1;
	public GameObject m_activityTarget = null;
	public eAIFacing m_faceActivityTarget;
	public bool m_alwaysDamageTarget;
	public bool m_shootUntilTargetDead = false;
	public bool m_deleteAI = false;
	public AudioClip[] m_conversationDialog;
	public AudioClip[] m_capturedConversationDialog;
	public LevelScript m_scriptToTrigger;
	public float m_conversationLineDelayMin = 1;
	public float m_conversationLineDelayMax = 2;

	/// <summary>
	/// This flag marks the node as drawn in the current gizmo pass. OnDrawGizmos clears it.
	/// </summary>
	private bool m_gizmosDrawn = false;
	private List<AudioClip> mv_conversationDialogShuffled;
	private List<AudioClip> mv_capturedConversationDialogShuffled;
	private int mv_conversationDialogCurrentIndex;
	private int mv_capturedConversationDialogCurrentIndex;
	private PPClock m_clock;

	private void Awake()
	{
		// The lists exist only for non-empty pools, and SetupDialog and GetAudioClipToPlay both
		// rely on that.
		if(m_conversationDialog.Length > 0)
		{
			mv_conversationDialogShuffled = new List<AudioClip>();
		}
		if(m_capturedConversationDialog.Length > 0)
		{
			mv_capturedConversationDialogShuffled = new List<AudioClip>();
		}
		GameObject centralGo = GameObject.FindGameObjectWithTag("CentralSystems");
		m_clock = centralGo.GetComponent<PPClock>();
	}

	private void Start()
	{
		SetupDialog();
	}
	
	private void SetupDialog()
	{
		if(m_conversationDialog.Length > 0)
		{
			// Each cycle refills the list from the source array before shuffling, so every clip
			// plays once per cycle.
			mv_conversationDialogShuffled.Clear();
			for(int i = 0; i < m_conversationDialog.Length; ++i)
			{
				mv_conversationDialogShuffled.Add(m_conversationDialog[i]);
			}
			ShuffleMyDialog(mv_conversationDialogShuffled);
			mv_conversationDialogCurrentIndex = 0;
		}
		if(m_capturedConversationDialog.Length > 0)
		{
			mv_capturedConversationDialogShuffled.Clear();
			for(int i = 0; i < m_capturedConversationDialog.Length; ++i)
			{
				mv_capturedConversationDialogShuffled.Add(m_capturedConversationDialog[i]);
			}
			ShuffleMyDialog(mv_capturedConversationDialogShuffled);
			mv_capturedConversationDialogCurrentIndex = 0;
		}
	}
	
	private void ShuffleMyDialog(List<AudioClip> toShuffle)
	{
		if(toShuffle.Count > 0)
		{
			RandomPP.ShuffleDialogLinesList(toShuffle);
		}
	}
	
	public bool HasDialog(bool captured)
	{
		bool returnValue = false;
		if(captured)
		{
			// The answer comes from the source arrays. Callers should check it before
			// GetAudioClipToPlay, since an empty pool has no list.
			returnValue = (m_capturedConversationDialog.Length > 0);
		}
		else
		{
			returnValue = (m_conversationDialog.Length > 0);
		}
		
		return returnValue;
	}
	
	public AudioClip GetAudioClipToPlay(bool captured, out float delayUntilNext)
	{
		AudioClip returnValue = null;
		if(captured)
		{
			returnValue = GetAudioClipFromList(mv_capturedConversationDialogShuffled, ref mv_capturedConversationDialogCurrentIndex);
		}
		else
		{
			returnValue = GetAudioClipFromList(mv_conversationDialogShuffled, ref mv_conversationDialogCurrentIndex);
		}
		
		// The result is an absolute time: the current clock, plus the clip length, plus a random
		// gap. For example, a time of 10, a 3-second clip and a 1.5-second gap give 14.5.
		delayUntilNext = m_clock.time + returnValue.length + RandomPP.Range(m_conversationLineDelayMin, m_conversationLineDelayMax);
		return returnValue;
	}
	
	private AudioClip GetAudioClipFromList(List<AudioClip> listToUse, ref int currentIndex)
	{
		AudioClip returnValue = listToUse[currentIndex];
		++currentIndex;
		// Once the last clip is taken, SetupDialog reshuffles both pools and zeroes both indices,
		// not only this one. The clip already taken is still returned.
		if(currentIndex >= listToUse.Count)
		{
			// Resetup... aka Shuffle and Zero out index
			SetupDialog();
		}
		return returnValue;
	}

	/// <summary>
	/// Returns null when the end of the waypoint chain is hit
	/// </summary>
	/// <returns>The next waypoint.</returns>
	public Transform GetNextWaypoint()
	{
		Transform returnValue;
		if(m_nextWaypoints.Length != 0)
		{
			int index = RandomPP.Range(0, m_nextWaypoints.Length);
			returnValue = m_nextWaypoints[index];
		}
		else
		{
			returnValue = null;
		}
		return returnValue;
	}

	/// <summary>
	/// Returns null when the end of the waypoint chain is hit
	/// </summary>
	/// <returns>The next waypoint.</returns>
	public WaypointSet GetNextWaypointSet()
	{
		WaypointSet returnValue = null;
		Transform nextTransform = GetNextWaypoint();
		// A null pick from a non-empty array means the chosen entry was null, so it is logged. A
		// transform without a WaypointSet quietly yields null.
		if(nextTransform != null)
		{
			returnValue = nextTransform.GetComponent<WaypointSet>();
		}
		else if(m_nextWaypoints.Length != 0)
		{
			Debug.LogError ("Waypoint by the name of " + this.gameObject.name + " does not point to another waypoint for next?!?");
		}
		
		return returnValue;
	}

	/// <summary>
	/// Returns a random value between (and including) our min and max if we have them.  Otherwise just returns regular waypoint delay.
	/// </summary>
	public float GetWaypointDelay()
	{
		float returnValue = m_waypointDelay;
		// With a minimum of 2 and a delay of 5, the result is random between 2 and 5. A delay of
		// -1 always stays -1, meaning infinite.
		if(m_waypointDelayMin != -1 && returnValue != -1)
		{
			returnValue = RandomPP.Range(m_waypointDelayMin, m_waypointDelay);
		}
		
		return returnValue;
	}
	
	public eAIActivity GetWaypointActivity()
	{
		eAIActivity returnValue = m_waypointActivity;
		// Callers never see None, because it is treated as Stand.
		if(returnValue == eAIActivity.None)
		{
			returnValue = eAIActivity.Stand;
		}
		return returnValue;
	}
	
	public void DoWaypointActions(BTEnemyCore enemyCore)
	{
		// The script fires before any deletion of the NPC.
		if(m_scriptToTrigger != null)
		{
			m_scriptToTrigger.RequestSetOffTrigger ();
		}
		if(m_deleteAI)
		{
			enemyCore.DestroyNPC();
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		DrawFullPathGizmoArrows();

		Gizmos.color = Color.white;
		
		// Talk to level script
		if(m_scriptToTrigger != null)
		{
			MyGizmoHelper.DrawLineArrow (transform.position, m_scriptToTrigger.transform.position);
		}
	}
	
	public void DrawFullPathGizmoArrows()
	{
		bool gizmosDrawn = DrawGizmoArrows();
		// Neighbours are visited only when this node was freshly drawn, which stops infinite
		// recursion around cycles.
		if(gizmosDrawn)
		{
			for(int i = 0; i < m_nextWaypoints.Length; ++i)
			{
				WaypointSet waypoint = m_nextWaypoints[i].GetComponent<WaypointSet>();
				if(waypoint != null)
				{
					// Calling the neighbour's handler also draws that neighbour's script arrow,
					// and it recurses onward.
					waypoint.OnDrawGizmosSelected();
				}
				else
				{
					Debug.LogError ("Waypoint by the name of " + this.gameObject.name + " does not point to another waypoint for next?!?");
				}
			}
		}
	}
	
	public bool DrawGizmoArrows()
	{
		bool returnValue = false;
		if(!m_gizmosDrawn)
		{
			returnValue = true;
			m_gizmosDrawn = true;
			
			Gizmos.color = Color.cyan;
			for(int i = 0; i < m_nextWaypoints.Length; ++i)
			{
				// Draw our "arrows" getting from here to there!
				Gizmos.DrawLine (transform.position, m_nextWaypoints[i].position);
				Vector3 lineVector = m_nextWaypoints[i].position - transform.position;
				Gizmos.DrawWireSphere (m_nextWaypoints[i].transform.position - lineVector.normalized * 0.3f , 0.1f);
			}
			Gizmos.color = Color.white;
			
			// Talk to Look at target
			if(m_activityTarget != null)
			{
				MyGizmoHelper.DrawLineArrow (transform.position, m_activityTarget.transform.position);
			}
			
			Gizmos.color = Color.cyan;
			// Go find us!
			GameObject[] enemyArray = GameObject.FindGameObjectsWithTag("Enemy");
			BTEnemyCore curEnemy;
			foreach(GameObject enemyGo in enemyArray)
			{
				curEnemy = enemyGo.GetComponent<BTEnemyCore>();
				if(curEnemy != null)
				{
					for(int i = 0; i < curEnemy.m_waypoint.Length; ++i)
					{
						if(curEnemy.m_waypoint[i] == this.transform)
						{
							curEnemy.DrawGizmoArrows();
						}
					}
					if(curEnemy.m_playerSeenWaypoint == this.transform || curEnemy.m_firstWaypoint == this.transform)
					{
						curEnemy.DrawGizmoArrows();
					}
				}
			}
			
			// Finds us again :(
			GameObject[] waypointArray = GameObject.FindGameObjectsWithTag("WayPoint");
			WaypointChanger curChanger;
			foreach(GameObject waypointGo in waypointArray)
			{
				curChanger = waypointGo.GetComponent<WaypointChanger>();
				if(curChanger != null && curChanger.m_newWaypoint == this)
				{
					curChanger.DrawMyGizmos();
				}
			}
		}
		return returnValue;
	}

	private void OnDrawGizmos()
	{
		// The visited flag is cleared on each gizmo pass so the graph is drawn afresh.
		m_gizmosDrawn = false;
	}
}
