// The saveable world objects of scene 1 for the save jobs: an alarm box tagged as a saved object, with its
// own unique save ID, ahead and to the right of the player, out of reach of the spawn point and clear of the other
// usables (the scene's UniqueSaveIDManager saves that tag).
using UnityEngine;

public static partial class World
{
    static partial void Saving(Transform player, GameObject gameController)
    {
        GameObject box = new GameObject("SavedAlarmBox");
        box.tag = Tags.savedObject;
        box.transform.position = player.position + new Vector3(2.5f, 0f, 2.5f);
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
