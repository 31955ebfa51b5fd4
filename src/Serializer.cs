using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Save-data objects go through BinaryFormatter, which keeps their type, private fields and nested
/// lists; as a string they travel in base64. Between StartDebugging and EndDebugging every call is
/// noted in a report.
/// </summary>
public class Serializer : ISerializer
{
    private static Serializer m_instance;

    public static Serializer singleton
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new Serializer();
            }
            return m_instance;
        }
    }

    private bool mv_debugging = false;
    private string mv_debugReport = "";

    /// <summary>
    /// T = string gives base64 ("" when the data cannot be serialized), T = byte[] the raw bytes;
    /// any other T gets the data itself when it is a T. prettyPrint breaks the base64 into lines.
    /// </summary>
    public T GetSerializedData<T>(object data, bool prettyPrint = false)
    {
        byte[] bytes = new byte[0];
        try
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, data);
            bytes = stream.ToArray();
        }
        catch (Exception e)
        {
            Debug.LogError("Serializer.GetSerializedData: could not serialize " + data + ": " + e.Message);
        }
        Note("- serialized " + data + ": " + bytes.Length + " bytes");

        if (typeof(T) == typeof(string))
        {
            return (T)(object)Convert.ToBase64String(bytes, prettyPrint ? Base64FormattingOptions.InsertLineBreaks : Base64FormattingOptions.None);
        }
        if (typeof(T) == typeof(byte[]))
        {
            return (T)(object)bytes;
        }
        return (data is T) ? (T)data : default(T);
    }

    /// <summary>
    /// Gives null when the data does not hold a TOut (another type, or bytes that do not deserialize).
    /// </summary>
    public TOut GetDeserializedData<TOut, TIn>(TIn data) where TOut : class
    {
        object result = data;
        try
        {
            if (data is string)
            {
                result = new BinaryFormatter { Binder = new SaveDataBinder() }.Deserialize(new MemoryStream(Convert.FromBase64String((string)(object)data)));
            }
            else if (data is byte[])
            {
                result = new BinaryFormatter { Binder = new SaveDataBinder() }.Deserialize(new MemoryStream((byte[])(object)data));
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Serializer.GetDeserializedData: could not deserialize a " + typeof(TOut) + ": " + e.Message);
            result = null;
        }

        TOut converted = result as TOut;
        Note(converted != null ? "- deserialized " + typeof(TOut) : "- *** data is not a " + typeof(TOut) + " (" + result + ")");
        return converted;
    }

    public void StartDebugging(string label)
    {
        mv_debugging = true;
        mv_debugReport = "****** SERIALIZER REPORT: " + label + "\n";
    }

    public string EndDebugging(string label)
    {
        mv_debugging = false;
        return mv_debugReport + "****** END OF SERIALIZER REPORT: " + label + " ******\n";
    }

    private void Note(string line)
    {
        if (mv_debugging)
        {
            mv_debugReport += line + "\n";
        }
    }
}
