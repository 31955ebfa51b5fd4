/// <summary>
/// Turns a component's [Serializable] save-data object into the form SaveLoad stores, and back.
/// </summary>
public interface ISerializer
{
    T GetSerializedData<T>(object data, bool prettyPrint = false);

    TOut GetDeserializedData<TOut, TIn>(TIn data) where TOut : class;
}
