/// <summary>
/// Abstract base for a platform save backend. Subclasses implement the abstract lifecycle,
/// existence, load, save and delete operations. Because those methods return nothing, they report
/// outcomes by calling the public Raise methods, which invoke the matching events with the same
/// arguments. Save data and player prefs move through the events as raw byte arrays. Errors carry a
/// SaveSystemErrorCodes value and an optional description.
/// </summary>
public abstract class BaseSaveSystem
{
    /// <summary>
    /// Each member has an explicit number, so adding or reordering members does not change the
    /// value of an existing code.
    /// </summary>
    public enum SaveSystemErrorCodes
    {
        COULD_NOT_DESERIALIZE_SAVE_FILE = 0,
        SAVE_FILE_MISSING = 1,
        COULD_NOT_SERIALIZE_SAVE_FILE = 2,
        COULD_NOT_SERIALIZE_PREFS_FILE = 3,
        DATA_CORRUPTED = 4,
        PREFS_CORRUPTED = 5,
        NO_SPACE = 6,
        UNKNOWN_ERROR_SAVING = 7,
        UNKNOWN_ERROR_SAVE_SYSTEM = 8
    }

	public delegate void OnCorruptResult(bool isCorrupt);
    public delegate void OnDataLoaded(byte[] saveDataAsByteArray);
	public delegate void OnDeleteCorruptPrefsSucceeded();
	public delegate void OnDeleteCorruptSucceeded();
	public delegate void OnDeleteSucceeded();
	public delegate void OnExistResult(bool exists);
	/// <summary>
	/// The description defaults to empty, so a backend may report just the code.
	/// </summary>
	public delegate void OnLoadSystemError(SaveSystemErrorCodes errorCode, string description = "");
	public delegate void OnPlayerPrefsLoadFailed();
	public delegate void OnPlayerPrefsLoaded(byte[] prefsDataAsByteArray);
	public delegate void OnPlayerPrefsSaveFailed(SaveSystemErrorCodes errorCode, string description = "");
	public delegate void OnPlayerPrefsSaveSucceeded();
	public delegate void OnSaveFailed(bool dataSaved);
	public delegate void OnSaveSucceeded();
	public delegate void OnSaveSystemError(SaveSystemErrorCodes errorCode, string description = "");
    
	/// <summary>
	/// C# lets only the declaring class invoke an event. Each event here is therefore paired with a
	/// public Raise method, which is how subclasses fire it.
	/// </summary>
	public event OnDataLoaded DataLoaded;

    public void RaiseDataLoaded(byte[] saveDataAsByteArray)
    {
        DataLoaded(saveDataAsByteArray);
    }

	public event OnSaveSucceeded SaveSucceeded;

	public void RaiseSaveSucceeded()
	{
		SaveSucceeded();
	}

	public event OnSaveFailed SaveFailed;

	public void RaiseSaveFailed(bool dataSaved)
	{
		SaveFailed(dataSaved);
	}

	public event OnDeleteSucceeded DeleteSucceeded;

	public void RaiseDeleteSucceeded()
	{
		DeleteSucceeded();
	}

	public event OnDeleteCorruptSucceeded DeleteCorruptSucceeded;

	public void RaiseDeleteCorruptSucceeded()
	{
		DeleteCorruptSucceeded();
	}

	public event OnDeleteCorruptPrefsSucceeded DeleteCorruptPrefsSucceeded;

	public void RaiseDeleteCorruptPrefsSucceeded()
	{
		DeleteCorruptPrefsSucceeded();
	}

	public event OnSaveSystemError SaveSystemError;

	public void RaiseSaveSystemError(SaveSystemErrorCodes errorCode, string description = "")
	{
		SaveSystemError(errorCode, description);
	}

	public event OnLoadSystemError LoadSystemError;

	public void RaiseLoadSystemError(SaveSystemErrorCodes errorCode, string description = "")
	{
		LoadSystemError(errorCode, description);
	}

	public event OnExistResult ExistResult;

	public void RaiseExistResult(bool exists)
	{
		ExistResult(exists);
	}
    
	public event OnCorruptResult CorruptResult;

	public void RaiseCorruptResult(bool isCorrupt)
	{
		CorruptResult(isCorrupt);
	}

	public event OnPlayerPrefsSaveSucceeded PlayerPrefsSaveSucceeded;

	public void RaisePlayerPrefsSaveSucceeded()
	{
		PlayerPrefsSaveSucceeded();
	}

	public event OnPlayerPrefsSaveFailed PlayerPrefsSaveFailed;

	public void RaisePlayerPrefsSaveFailed(SaveSystemErrorCodes errorCode, string description = "")
	{
		PlayerPrefsSaveFailed(errorCode, description);
	}

    public event OnPlayerPrefsLoaded PlayerPrefsLoaded;

    public void RaisePlayerPrefsLoaded(byte[] prefsDataAsByteArray)
    {
        PlayerPrefsLoaded(prefsDataAsByteArray);
    }

	public event OnPlayerPrefsLoadFailed PlayerPrefsLoadFailed;

	public void RaisePlayerPrefsLoadFailed()
	{
		PlayerPrefsLoadFailed();
	}
    
    /// <summary>
    /// Returns a constant shared by every subclass, since the method is not virtual. GetPrefsTitle
    /// returns a separate title for the settings data.
    /// </summary>
    public string GetGameTitle()
    {
        return "Church in the Darkness";
    }

    public string GetPrefsTitle()
    {
        return "Church in the Darkness Settings";
    }

    /// <summary>
    /// Initialize, Terminate and Update are lifecycle hooks whose behaviour is left entirely to
    /// each backend.
    /// </summary>
    public abstract void Initialize();
    public abstract void Terminate();
    public abstract void Update();
    public abstract void ExistsAsync();
    /// <summary>
    /// withDialog defaults to false; how it is used is up to the backend.
    /// </summary>
    public abstract void Delete(bool withDialog = false);
    public abstract void DeletePrefs();
    /// <summary>
    /// Save and SavePlayerPrefs take bytes that are already serialized. LoadSaveData and
    /// LoadPlayerPrefs return nothing; the bytes arrive through DataLoaded or PlayerPrefsLoaded
    /// when the backend raises them.
    /// </summary>
    public abstract void Save(byte[] saveDataAsByteArray);
    public abstract void LoadSaveData();
    public abstract void LoadPlayerPrefs();
    public abstract void SavePlayerPrefs(byte[] prefsDataAsByteArray);
}
