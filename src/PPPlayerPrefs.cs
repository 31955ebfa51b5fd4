using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings stored as string pairs and persisted through SaveLoad. The setters keep at most one
/// pair per key, and lookups are linear.
/// </summary>
[System.Serializable]
public class PPPlayerPrefs
{
    [SerializeField]
    protected List<PPKeyValuePair> m_keyValuePairs;
    public delegate void OnPlayerPrefsLoaded();

    public event OnPlayerPrefsLoaded d_PlayerPrefsLoaded;

    public void RaiseOnPlayerPrefsLoaded()
    {
        if (d_PlayerPrefsLoaded != null)
        {
            d_PlayerPrefsLoaded();
        }
    }

    protected PPPlayerPrefs()
    {
        m_keyValuePairs = new List<PPKeyValuePair>();
    }

    public void Dump()
    {
        string dump = string.Empty;
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            dump += "\"" + pair.Key + "\": \"" + pair.Value + "\"\n";
        }
    }

    // called when player prefs system successfully loads a prefs file.
    protected void OnPrefsLoad(PPKeyValuePairData data)
    {
        // Replaces every pair with the loaded ones.
        m_keyValuePairs = data.GetData();
        RaiseOnPlayerPrefsLoaded();
    }

    /// <summary>
    /// ToArray copies the list, so later Set calls leave the returned data unchanged.
    /// </summary>
    public PPKeyValuePairData GetData()
    {
        PPKeyValuePairData data = new PPKeyValuePairData(m_keyValuePairs.Count);
        data.SetData(m_keyValuePairs);
        return data;
    }

    public void Load()
    {
        SaveLoad saveload = SaveLoad.singleton;
        // Assignment replaces any earlier SaveLoad callback.
        saveload.d_PlayerPrefsLoaded = new SaveLoad.OnPlayerPrefsLoaded(OnPrefsLoad);
        saveload.LoadPlayerPrefs();
    }

    public void Save()
    {
        PPKeyValuePairData data = new PPKeyValuePairData(m_keyValuePairs.Count);
        data.SetData(m_keyValuePairs);
        SaveLoad saveload = SaveLoad.singleton;
        saveload.SavePlayerPrefs(data);
    }

    //Changing these to store a key value pair instead of unity playerprefs
    public void SetInt(string key, int value)
    {
        //! really gross way to remove 'duplicate' or 'overwrite' entry - sorry
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            // Break is required, since continuing to enumerate after Remove would throw. An
            // overwritten key moves to the end of the list.
            if (pair.Key == key)
            {
                m_keyValuePairs.Remove(pair);
                break;
            }
        }

        PPKeyValuePair newPair = new PPKeyValuePair(key, value.ToString());
        m_keyValuePairs.Add(newPair);
    }

    // return defaultValue if key not found
    public int GetInt(string key, int defaultValue = 0)
    {
        int result = defaultValue;
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            if (pair.Key == key)
            {
                // Throws FormatException if the stored text is not an int, for example a value
                // written with SetString.
                result = int.Parse(pair.Value);
                break;
            }
        }
        return result;
    }

    // return defaultValue if key not found
    public float GetFloat(string key, float defaultValue = 0.0f)
    {
        float result = defaultValue;
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            if (pair.Key == key)
            {
                result = float.Parse(pair.Value);
                break;
            }
        }
        return result;
    }

    public void SetFloat(string key, float value)
    {
        //! really gross way to remove 'duplicate' or 'overwrite' entry - sorry
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            if (pair.Key == key)
            {
                m_keyValuePairs.Remove(pair);
                break;
            }
        }

        PPKeyValuePair newPair = new PPKeyValuePair(key, value.ToString());
        m_keyValuePairs.Add(newPair);
    }

    public void SetString(string key, string value)
    {
        //! really gross way to remove 'duplicate' or 'overwrite' entry - sorry
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            if (pair.Key == key)
            {
                m_keyValuePairs.Remove(pair);
                break;
            }
        }

        PPKeyValuePair newPair = new PPKeyValuePair(key, value);
        m_keyValuePairs.Add(newPair);
    }

    public string GetString(string key, string defaultValue = "")
    {
        string result = defaultValue;
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            if (pair.Key == key)
            {
                result = pair.Value;
                break;
            }
        }
        return result;
    }

    // arrays cannot be serialized in a reasonable manner, so this function serializes the contents of the array as a single
    // json string
    public void SetArray<T>(string key, T[] array)
    {
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            if (pair.Key == key)
            {
                m_keyValuePairs.Remove(pair);
                break;
            }
        }

        string json = JsonUtility.ToJson(new PPSerializedArray<T>()
        {
            // note its hardcoded to the 'array' variable name in PPSerializedArray
            array = array
        });
        PPKeyValuePair newPair = new PPKeyValuePair(key, json);
        m_keyValuePairs.Add(newPair);
    }

    // unserializes an array stored in the prefsystem and gets a copy of it.
    public T[] GetArray<T>(string key)
    {
        // A missing key returns an empty array, not null.
        T[] array = new T[0];
        foreach (PPKeyValuePair pair in m_keyValuePairs)
        {
            if (pair.Key == key)
            {
                PPSerializedArray<T> serializedArray = JsonUtility.FromJson<PPSerializedArray<T>>(pair.Value);
                array = serializedArray.array;
                break;
            }
        }
        return array;
    }

    private static PPPlayerPrefs m_instance;

    public static PPPlayerPrefs singleton
    {
        get
        {
            // Created lazily. SetLoadedData swaps the instance, and references taken earlier keep
            // the old object.
            if (m_instance == null)
            {
                m_instance = new PPPlayerPrefs();
            }
            return m_instance;
        }
    }

    public static void SetLoadedData(PPPlayerPrefs prefs)
    {
        m_instance = prefs;
    }
}
