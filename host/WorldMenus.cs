// The world objects of the menu jobs: the starting inventory sets that the loadout screen offers
// (PlayerInventory.m_playerChosenInventorySets, one per item button of that screen), with the world's items (its
// health kit, and the alarm clock and chloroform of the pickup lane). Two sets are always offered; the third once
// its item was picked up in a game.
using UnityEngine;

public static partial class World
{
    static partial void Menus(Transform player, GameObject gameController)
    {
        GameObject prefabs = new GameObject("LoadoutPrefabs");
        prefabs.SetActive(false);
        prefabs.transform.position = player.position;
        PlayerInventory inventory = player.GetComponent<PlayerInventory>();
        inventory.m_playerChosenInventorySets = new StartingInventorySet[] {
            LoadoutSet<AlarmClockPickup>(prefabs.transform, eInventoryName.AlarmClock, 2, true),
            LoadoutSet<HealthPickup>(prefabs.transform, eInventoryName.HealthMedicalKit, 1, true),
            LoadoutSet<ChloroformPickup>(prefabs.transform, eInventoryName.Chloroform, 1, false) };
        Placeholders.Fill(prefabs);
    }

    static StartingInventorySet LoadoutSet<T>(Transform parent, eInventoryName item, int quantity, bool alwaysShow) where T : InventoryObject
    {
        T pickup = Item<T>(item.ToString(), item);
        GameObject setObject = new GameObject("StartingSet" + item);
        setObject.transform.SetParent(parent, false);
        StartingInventorySet set = setObject.AddComponent<StartingInventorySet>();
        set.m_objectToAdd = pickup;
        set.m_quantity = quantity;
        set.m_alwaysShow = alwaysShow;
        return set;
    }
}
