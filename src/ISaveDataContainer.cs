/// <summary>
/// Maintains peculiar save data of a behaviour.
/// </summary>
public interface ISaveDataContainer
{
    /// <summary>
    /// Get the data of an intended type for saving.
    /// </summary>
    /// <typeparam name="T">Type for data it is holding.</typeparam>
    T GetSaveData<T>();

    /// <summary>
    /// Get info from the given struct.
    /// </summary>
    /// <typeparam name="T">The type for data it is holding.</typeparam>
    /// <param name="data">The data intended for restoring.</param>
    void RestoreFromSave<T>(T data);
}
