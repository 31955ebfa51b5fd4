/// <summary>
/// Notifies when all savable data components have restored.
/// </summary>
public interface ISaveDataComplete
{
    /// <summary>
    /// Returns whether this component has finished restoring from save data.
    /// </summary>
    bool RestoreComplete();
}
