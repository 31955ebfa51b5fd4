/*
 * Reuses trunk searching for a body. It silences the base trigger enter and exit handlers, reports
 * itself as a body, strips the gun from an enemy core on the same object before handing over the
 * contents, runs level-init work each frame once level scripts are going, and relabels the trunk
 * interaction prompts as body prompts.
 */
using UnityEngine;

public class SearchBody : SearchTrunk
{
	protected override void OnTriggerEnter(Collider other)
	{
		// Don't do anything
	}

	protected override void OnTriggerExit(Collider other)
	{
		// Don't do anything
	}

	protected override bool IsSearchBody()
	{
		return true;
	}

	public override void GivePlayerContents(int iTrunkSlot)
	{
		// Without an enemy core on this object, only the base handover runs.
		BTEnemyCore myBTEnemyCore = GetComponent<BTEnemyCore>();
		if(myBTEnemyCore != null)
		{
			myBTEnemyCore.RemoveGun();
		}
		base.GivePlayerContents(iTrunkSlot);
	}

	protected override void Update()
	{
		// This check runs on every frame while the flag is set, and it runs before the base
		// Update.
		if(m_centralManager.mv_levelScriptsGo)
		{
			DoLevelInitStuff();
		}
		
		base.Update();
	}

	public override void GetUseType(out ePlayerInteractTypeUse curPlayerInteractUse, out ePlayerInteractTypeNonLethal curPlayerInteractNonLethal, out ePlayerInteractTypeThird curPlayerInteractThird, out ePlayerInteractTypeLethal curPlayerInteractLethal)
	{
		base.GetUseType (out curPlayerInteractUse, out curPlayerInteractNonLethal, out curPlayerInteractThird, out curPlayerInteractLethal);
		// The none, SearchWait and SearchTakeBlocked values pass through unchanged. Any other
		// unmapped value is logged but still returned as the base set it.
		switch(curPlayerInteractUse)
		{
		case ePlayerInteractTypeUse.none:
			break;
		case ePlayerInteractTypeUse.SearchTrunk:
			curPlayerInteractUse = ePlayerInteractTypeUse.SearchBody;
			break;
		case ePlayerInteractTypeUse.SearchTrunkAgain:
			curPlayerInteractUse = ePlayerInteractTypeUse.SearchBodyAgain;
			break;
		case ePlayerInteractTypeUse.TakeFromTrunk:
			curPlayerInteractUse = ePlayerInteractTypeUse.TakeFromBody;
			break;
		case ePlayerInteractTypeUse.TakeFromTrunkEmpty:
			curPlayerInteractUse = ePlayerInteractTypeUse.TakeFromBodyEmpty;
			break;
		case ePlayerInteractTypeUse.SearchWait:
		case ePlayerInteractTypeUse.SearchTakeBlocked:
			break;
		default:
			Debug.LogError("Unsupported useType in SearchBody!  It is " + curPlayerInteractUse);
			break;
		}
	}
}
