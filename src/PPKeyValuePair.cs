/// <summary>
/// A string key paired with a string value; PPPlayerPrefs stores its settings as these.
/// </summary>
[System.Serializable]
public class PPKeyValuePair
{
    public PPKeyValuePair(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public string Key
    {
        get;
        set;
    }

    public string Value
    {
        get;
        set;
    }
}
