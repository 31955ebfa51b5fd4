/// <summary>
/// Wrapper that gives JsonUtility an object with an array field, since it cannot serialize a bare
/// array.
/// </summary>
[System.Serializable]
public class PPSerializedArray<T>
{
    public T[] array;
}
