// The world objects of scene 1 that the jobs need, placed near the player's spawn point. Each part of the
// world is built in its own file (World<Part>.cs).
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
    // The inventory objects the world gives, one object an item whoever gives it, under an inactive root as the
    // scene's prefabs were (never destroyed); WorldSystems lists them all for the save.
    static readonly Dictionary<string, InventoryObject> s_items = new Dictionary<string, InventoryObject>();
    static GameObject s_itemPrefabs;
    static int s_nextGiverID;

    public static void Build(Transform player, GameObject gameController)
    {
        s_items.Clear();
        s_itemPrefabs = new GameObject("ItemPrefabs");
        s_itemPrefabs.SetActive(false);
        s_nextGiverID = 3000;
        Menus(player, gameController);
        Saving(player, gameController);
        Usables(player, gameController);
        Combat(player, gameController);
        Enemies(player, gameController);
        Story(player, gameController);
        Systems(player, gameController);
    }

    // The item of that name: the one made already, or a new one with its grab sound and its sprite.
    static T Item<T>(string name, eInventoryName nameEnum) where T : InventoryObject
    {
        if (s_items.TryGetValue(name, out InventoryObject made)) return (T)made;
        T item = new GameObject(name).AddComponent<T>();
        item.transform.SetParent(s_itemPrefabs.transform, false);
        item.m_objectNameEnum = nameEnum;
        item.m_objectGrabSound = AudioClip.Create(name + "Grab", 0.5f);
        item.m_sprite = Placeholders.Blank<Sprite>(name);
        s_items[name] = item;
        return item;
    }

    // An item lying in the world: a level script's small sphere gives it to the player who walks into it, as the
    // game gives the items it keeps (a trigger pickup destroys the object the inventory would hold); its save ID
    // keeps it gone in a saved game.
    static T Giver<T>(T item, Vector3 position) where T : InventoryObject
    {
        LevelScript giver = Script(item.name + "Pickup", position, Vector3.zero);
        SphereCollider reach = giver.gameObject.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 0.2f;
        giver.gameObject.AddComponent<UniqueSaveID>().m_uniqueID = s_nextGiverID++;
        giver.m_giveToPlayer = new InventoryObject[] { item };
        return item;
    }

    static partial void Menus(Transform player, GameObject gameController);
    static partial void Saving(Transform player, GameObject gameController);
    static partial void Usables(Transform player, GameObject gameController);
    static partial void Combat(Transform player, GameObject gameController);
    static partial void Enemies(Transform player, GameObject gameController);
    static partial void Story(Transform player, GameObject gameController);
    static partial void Systems(Transform player, GameObject gameController);
}
