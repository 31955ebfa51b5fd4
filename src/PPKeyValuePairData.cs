/*
 * Serializable array wrapper for key-value pairs, filled from a list and read back as a new list.
 */
using System.Collections.Generic;

[System.Serializable]
public class PPKeyValuePairData
{
    private PPKeyValuePair[] m_keyValuePairs;

    /// <summary>
    /// SetData replaces this array. If GetData runs first, it returns this many null entries.
    /// </summary>
    public PPKeyValuePairData(int sizeOfArray)
    {
        m_keyValuePairs = new PPKeyValuePair[sizeOfArray];
    }

    public void SetData(List<PPKeyValuePair> data)
    {
        m_keyValuePairs = data.ToArray();
    }

    public List<PPKeyValuePair> GetData()
    {
        List<PPKeyValuePair> temp = new List<PPKeyValuePair>();
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            temp.Add(pair);
        }

        return temp;
    }
}
