/*
 * Fills the voice manager's shared dialog list with voice clips when the task starts, then fails
 * on every update so the tree moves on. OnAwake caches the morality system and the BTVoiceManager
 * on this object. OnStart runs AddLines unless it has already run and run-once is set. AddLines
 * can clear the list, then appends the core clips. It then appends each morality set whose array
 * is non-null and whose preacher state matches, and can finally shuffle the whole list.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic; // for List

namespace BehaviorDesigner.Samples
{
	[TaskCategory("WN PA Voice")]
	[TaskDescription("Voice Over from PA Default Case")]
	public class BTPAVAddLinesToGlobalDialog : Action
	{
		public bool m_runOnceOnly = false;
		public bool m_clearPreviousDialogLines = true;
		public bool m_randomizeWhileAdding = true;
		public bool m_shuffleGlobalDialogOrder = false;
		public AudioClip[] m_coreDialog = null;
		public AudioClip[] m_isaacLightMoralityDialog = null;
		public AudioClip[] m_isaacDarkMoralityDialog = null;
		public AudioClip[] m_rebeccaLightMoralityDialog = null;
		public AudioClip[] m_rebeccaDarkMoralityDialog = null;
		
		[HideInInspector]
		public DebugCheats m_debugCheats;
		
		MoralitySystem m_moralitySystem;
		BTVoiceManager m_voiceManager;
		/// <summary>
		/// Kept across task restarts, so with m_runOnceOnly set the lines are added on the first
		/// start only.
		/// </summary>
		bool m_hasRunOnce = false;
		
		public override void OnAwake()
		{
			m_moralitySystem = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<MoralitySystem> ();
			m_voiceManager = GetComponent<BTVoiceManager> ();
		}


		public override void OnStart()
		{
			GameObject GO = GameObject.FindGameObjectWithTag("GameController");
			m_debugCheats = GO.GetComponent<DebugCheats>();
			if (!m_hasRunOnce || !m_runOnceOnly) {
				m_hasRunOnce = true;
				AddLines();
			}
		}
		
		void AddLines() {
			// This is the voice manager's own list reference, so every add and the shuffle below
			// change the list it plays from.
			List <AudioClip> useListInOrder = m_voiceManager.mv_dialogLinesInPlayOrder; 
			if (m_clearPreviousDialogLines) {
				m_voiceManager.ClearDialogLines (useListInOrder);
			}
			// The manager's current voice index is passed by ref on every add, so each call works
			// on that same field.
			m_voiceManager.AddArrayToDialogLinesRandomizeOption (useListInOrder, m_coreDialog, m_randomizeWhileAdding, ref m_voiceManager.mv_currentVoiceIndex);

			if (m_isaacLightMoralityDialog != null) {	
				if (m_moralitySystem.mv_moralityIsaac == ePreacherMorality.Light) {
					m_voiceManager.AddArrayToDialogLinesRandomizeOption (useListInOrder, m_isaacLightMoralityDialog, m_randomizeWhileAdding, ref m_voiceManager.mv_currentVoiceIndex);
				} 
			}
			if (m_isaacDarkMoralityDialog != null) {	
				if (m_moralitySystem.mv_moralityIsaac == ePreacherMorality.Dark) {
					m_voiceManager.AddArrayToDialogLinesRandomizeOption (useListInOrder, m_isaacDarkMoralityDialog, m_randomizeWhileAdding, ref m_voiceManager.mv_currentVoiceIndex);
				} 
			}
			if (m_rebeccaLightMoralityDialog != null) {	
				if (m_moralitySystem.mv_moralityRebecca == ePreacherMorality.Light) {
					m_voiceManager.AddArrayToDialogLinesRandomizeOption  (useListInOrder, m_rebeccaLightMoralityDialog, m_randomizeWhileAdding, ref m_voiceManager.mv_currentVoiceIndex);
				} 
			}
			if (m_rebeccaDarkMoralityDialog != null) {	
				if (m_moralitySystem.mv_moralityRebecca == ePreacherMorality.Dark) {
					m_voiceManager.AddArrayToDialogLinesRandomizeOption (useListInOrder, m_rebeccaDarkMoralityDialog, m_randomizeWhileAdding, ref m_voiceManager.mv_currentVoiceIndex);
				} 
			}
			// Runs after all adds, so it reorders core and morality clips together.
			if (m_shuffleGlobalDialogOrder) {
				RandomPP.ShuffleDialogLinesList(useListInOrder);
			}
		}

		/// <summary>
		/// Always fails; the work happens in OnStart.
		/// </summary>
		public override TaskStatus OnUpdate()
		{
			return TaskStatus.Failure;
		}
	}
}
