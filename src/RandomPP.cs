/*
 * Wraps UnityEngine.Random so that every draw through Range is counted since the last seed, which
 * lets a seeded run be checked for the same number of calls. RangeSaveSeed draws from a
 * clock-seeded stream and then restores the global state, so the seeded sequence is not disturbed.
 * The shuffle helpers draw through Range, so their order follows the seed.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomPP
{

    private static List<string> m_randCalls;

    private static int m_randCount = 0;
	
    public static void PrintRandCount()
    {
        Debug.Log("???????????????????????? Rand count is " + m_randCount + " ??????????????????????????");
    }

    public static int Range(int min, int max)
    {
        // Counted on every draw and reset only by SetSeed.
        m_randCount++;
        // The int overload excludes max: Range(0,3) yields 0, 1 or 2.
        return UnityEngine.Random.Range(min, max);
    }

    public static float Range(float min, float max)
    {
        m_randCount++;
        return UnityEngine.Random.Range(min, max);
    }

    public static int RangeSaveSeed(int min, int max)
    {
        // Saving and restoring the state leaves the seeded sequence exactly where it was. This
        // draw is not counted in m_randCount.
        UnityEngine.Random.State origState = UnityEngine.Random.state;
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        int result = UnityEngine.Random.Range(min, max);
        UnityEngine.Random.state = origState;
        return result;
    }

    public static float RangeSaveSeed(float min, float max)
    {
        UnityEngine.Random.State origState = UnityEngine.Random.state;
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        float result = UnityEngine.Random.Range(min, max);
        UnityEngine.Random.state = origState;
        return result;
    }

    public static int InitilizeSeed()
    {
        // The cast keeps only the low 32 bits of the tick count, so the seed may be negative.
        int newSeed = (int)System.DateTime.Now.Ticks;
        SetSeed(newSeed);
        return newSeed;
    }

    public static void SetSeed(int newSeed)
    {
        m_randCount = 0;
        UnityEngine.Random.InitState(newSeed);
    }

    public static void ShuffleDialogLinesList(List<AudioClip> dialogList)
    {
        // Swaps each slot with a random slot from i to the end, in place. For 3 clips it makes 3
        // calls, and the last is always Range(2,3), which is 2.
        for (int i = 0; i < dialogList.Count; i++)
        {
            AudioClip temp = dialogList[i];
            int rand = Range(i, dialogList.Count); // Use our seeded RandomPP class for repeatability
            dialogList[i] = dialogList[rand];
            dialogList[rand] = temp;
        }
    }

    public static List<InventoryObject> ShuffleInventoryObjectsList(InventoryObject[] inventoryObjectList)
    {
        List<InventoryObject> shuffledList = new List<InventoryObject>();

        // Copies the array first, so the caller's array keeps its order.
        shuffledList.AddRange(inventoryObjectList);

        for (int i = 0; i < shuffledList.Count; i++)
        {
            InventoryObject temp = shuffledList[i];
            int rand = Range(i, shuffledList.Count); // Use our seeded RandomPP class for repeatability
            shuffledList[i] = shuffledList[rand];
            shuffledList[rand] = temp;
        }

        return shuffledList; 
    }


}
