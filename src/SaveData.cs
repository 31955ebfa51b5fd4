/// <summary>
/// The whole thing, whatever is required to set the world as how it was left.
/// </summary>
[System.Serializable]
public struct SaveData
{
    /// <summary>
    /// Both arrays hold GameObjectSaveData, and each element's type field can mark whether it came
    /// from the tagged or the spawned list.
    /// </summary>
    public GameObjectSaveData[] m_taggedData;
    /// <summary>
    /// Being a struct marked Serializable, a copy is made on assignment, so changes to a copy do
    /// not reach the stored save.
    /// </summary>
    public GameObjectSaveData[] m_spawnedData;
}

/// <summary>
/// An object that is being saved.
/// </summary>
[System.Serializable]
public struct GameObjectSaveData
{
    /// <summary>
    /// Can be used during restoration to tell what to expect.
    /// </summary>
    public EGameObjectSaveDataType type;

    /// <summary>
    /// Dominant way for finding an object to update.
    /// </summary>
    public int saveID;

    /// <summary>
    /// Saved game object position.
    /// </summary>
    public Float3 position;

    /// <summary>
    /// Saved game object angle.
    /// </summary>
    public Float4 rotation;

    /// <summary>
    /// Saved game object components related information.
    /// </summary>
    public string[] componentInfos;
}
