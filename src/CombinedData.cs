using System;

/// <summary>
/// The save and its meta data, written as one BinaryFormatter stream by SaveLoad.
/// </summary>
[Serializable]
public class CombinedData
{
    public SaveData saveData;
    public SaveMetaData saveMetaData;

    public CombinedData(SaveData saveData, SaveMetaData saveMetaData)
    {
        this.saveData = saveData;
        this.saveMetaData = saveMetaData;
    }
}
