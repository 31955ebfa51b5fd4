/*
 * Inspector-filled bundle of what one replay level adds: items, note sets, an alarm enemy and a
 * friendly NPC, each shown with its icon.
 */
using UnityEngine;

public class ReplaySet : MonoBehaviour
{
    public InventoryObject[] m_inventoryObjectsAdded;
    public InventoryObjectSet[] m_inventoryObjectSetsAdded;
    public GameObject m_newAlarmEnemy;
    public Sprite m_newAlarmEnemySprite;
    public Color m_newAlarmEnemySpriteColor;
    public NPCName m_friendlyCharacterAdded;
    public Sprite m_friendlyCharacterAddedSprite;
}
