using System;
using System.IO;
using UnityEngine;

/// <summary>
/// PC save back end: the save and the settings are two files in Application.persistentDataPath,
/// named from GetGameTitle() and GetPrefsTitle(). File access is synchronous, so every result is
/// raised before the call returns.
/// </summary>
public class SteamSaveSystem : BaseSaveSystem
{
    private static SteamSaveSystem m_instance;

    public static SteamSaveSystem singleton
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SteamSaveSystem();
            }
            return m_instance;
        }
    }

    // set when the save file could not be read, so that deleting it reports the corrupt delete
    private bool mv_saveCorrupt = false;

    private string SavePath()
    {
        return Path.Combine(Application.persistentDataPath, GetGameTitle() + ".sav");
    }

    private string PrefsPath()
    {
        return Path.Combine(Application.persistentDataPath, GetPrefsTitle() + ".sav");
    }

    public override void Initialize()
    {
        Debug.Log("SteamSaveSystem: save files in " + Application.persistentDataPath);
    }

    // SaveLoad is going away: the next one starts on a fresh system, free of its handlers.
    public override void Terminate()
    {
        m_instance = null;
    }

    public override void Update()
    {
        // nothing is pending; every request completes when it is made
    }

    public override void ExistsAsync()
    {
        RaiseExistResult(File.Exists(SavePath()));
    }

    public override void Delete(bool withDialog = false)
    {
        try
        {
            File.Delete(SavePath());
        }
        catch (Exception e)
        {
            RaiseSaveSystemError(SaveSystemErrorCodes.UNKNOWN_ERROR_SAVE_SYSTEM, e.Message);
            return;
        }

        if (mv_saveCorrupt)
        {
            mv_saveCorrupt = false;
            RaiseDeleteCorruptSucceeded();
        }
        else
        {
            RaiseDeleteSucceeded();
        }
    }

    public override void DeletePrefs()
    {
        try
        {
            File.Delete(PrefsPath());
        }
        catch (Exception e)
        {
            RaiseSaveSystemError(SaveSystemErrorCodes.UNKNOWN_ERROR_SAVE_SYSTEM, e.Message);
            return;
        }
        RaiseDeleteCorruptPrefsSucceeded();
    }

    public override void Save(byte[] saveDataAsByteArray)
    {
        Exception e = WriteFile(SavePath(), saveDataAsByteArray);
        if (e == null)
        {
            mv_saveCorrupt = false;
            RaiseSaveSucceeded();
        }
        else if (IsNoSpace(e))
        {
            RaiseSaveSystemError(SaveSystemErrorCodes.NO_SPACE, e.Message);
        }
        else
        {
            Debug.LogError("SteamSaveSystem.Save: " + e.Message);
            RaiseSaveFailed(false);
        }
    }

    public override void LoadSaveData()
    {
        byte[] data = ReadFile(SavePath(), SaveSystemErrorCodes.DATA_CORRUPTED);
        if (data != null && data.Length == 0)
        {
            mv_saveCorrupt = true;
            RaiseLoadSystemError(SaveSystemErrorCodes.DATA_CORRUPTED, SavePath() + " is empty");
        }
        else if (data != null)
        {
            RaiseDataLoaded(data);
        }
    }

    // Bytes that do not deserialize are caught by SaveLoad.OnPrefsLoaded, which reports the
    // corrupted settings itself.
    public override void LoadPlayerPrefs()
    {
        byte[] data = ReadFile(PrefsPath(), SaveSystemErrorCodes.PREFS_CORRUPTED);
        if (data != null)
        {
            RaisePlayerPrefsLoaded(data);
        }
    }

    // null when the file is missing or unreadable, which is reported as a load error
    private byte[] ReadFile(string path, SaveSystemErrorCodes unreadableCode)
    {
        if (!File.Exists(path))
        {
            RaiseLoadSystemError(SaveSystemErrorCodes.SAVE_FILE_MISSING, path);
            return null;
        }
        try
        {
            return File.ReadAllBytes(path);
        }
        catch (Exception e)
        {
            mv_saveCorrupt |= unreadableCode == SaveSystemErrorCodes.DATA_CORRUPTED;
            RaiseLoadSystemError(unreadableCode, e.Message);
            return null;
        }
    }

    public override void SavePlayerPrefs(byte[] prefsDataAsByteArray)
    {
        Exception e = WriteFile(PrefsPath(), prefsDataAsByteArray);
        if (e == null)
        {
            RaisePlayerPrefsSaveSucceeded();
        }
        else
        {
            RaisePlayerPrefsSaveFailed(IsNoSpace(e) ? SaveSystemErrorCodes.NO_SPACE : SaveSystemErrorCodes.COULD_NOT_SERIALIZE_PREFS_FILE, e.Message);
        }
    }

    // null when the file was written
    private Exception WriteFile(string path, byte[] data)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return null;
        }
        catch (Exception e)
        {
            return e;
        }
    }

    // disk full: errno 28 (ENOSPC) on Unix, ERROR_HANDLE_DISK_FULL / ERROR_DISK_FULL on Windows
    private static bool IsNoSpace(Exception e)
    {
        int code = e.HResult & 0xFFFF;
        return (e is IOException) && (code == 28 || code == 39 || code == 112);
    }
}
