// The saveable world objects of scene 1 for the save jobs: an alarm box tagged as a saved object, with its
// own unique save ID, just to the player's left (the scene's UniqueSaveIDManager saves that tag).
using UnityEngine;

public static partial class World
{
    static partial void Saving(Transform player, GameObject gameController)
    {
        GameObject box = new GameObject("SavedAlarmBox");
        box.tag = Tags.savedObject;
        box.transform.position = player.position + new Vector3(-1.2f, 0f, 0f);
        box.AddComponent<UniqueSaveID>().m_uniqueID = 100;
        SphereCollider reach = box.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 1.5f;
        box.AddComponent<AudioSource>();
        GameObject light = new GameObject("Light");
        light.transform.SetParent(box.transform, false);
        light.AddComponent<ItemGlow>();
        AlarmBox alarmBox = box.AddComponent<AlarmBox>();
        alarmBox.m_lightMesh = light.GetComponent<MeshRenderer>();
        Placeholders.Fill(box);
    }
}
