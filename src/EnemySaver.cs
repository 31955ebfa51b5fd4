/*
 * Captures an enemy's transform, animator and character model choice into EnemySaverSaveData
 * through the shared Serializer, and restores it later. On restore only rotation and position are
 * applied back; the other saved fields are not read here.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemySaver : MonoBehaviour, ISaveDataContainer, ISaveDataComplete
{
    public T GetSaveData<T>()
    {
        return Serializer.singleton.GetSerializedData<T>(CreateSaveData(), false);
    }

    protected EnemySaverSaveData CreateSaveData()
    {
        var go = gameObject;
        var t = go.GetComponent<Transform>();
        var animator = go.GetComponentInChildren<Animator>();
        if (t.parent != null)
        {
        }

        var cms = go.GetComponent<CharacterModelSwapper>();
        return new EnemySaverSaveData(t, animator, cms.m_forceCharacterNumber, cms.m_whichCharacterToUse);
    }
    public void RestoreFromSave<T>(T data)
    {
        // A null result means the data did not convert to EnemySaverSaveData; the enemy is then
        // left untouched.
        var saved = Serializer.singleton.GetDeserializedData<EnemySaverSaveData, T>(data);
        if(saved == null)
        {
            Debug.Log("EnemySaver.RestoreFromSave: Error, save data passed in cannot cast to EnemySaverSaveData.  Cannot restore. ");
            return;
        }

        var go = gameObject;
        var t = go.GetComponent<Transform>();

        Vector3 newPos = saved.m_transformPosition.CreateVector3();
        Quaternion newRot = saved.m_transformRotation.CreateQuaternion();


        t.rotation = newRot;

        var agent = go.GetComponent<NavMeshAgent>();
        if(agent != null)
        {
            // Position goes through NavMeshAgent.Warp rather than the transform so the agent stays
            // in step with its navmesh; without an agent, only rotation is restored.
            agent.Warp(newPos);
        }
        else
        {
            Debug.LogError("EnemySaver.RestoreFromSave: Error, enemy missing NavMeshAgent.  " + go.name);
        }
    }
    public bool RestoreComplete()
    {
        return true;
    }
}
