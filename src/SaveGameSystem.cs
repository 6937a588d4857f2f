using System.Collections.Generic;
using Newtonsoft.Json;
using SaveGameSystems;
using UnityEngine;

/// <summary>
/// Keeps each handler's part of the save under its key, with the version that wrote it. A handler
/// registered after LoadGame gets its saved part at once. Every part is written when the app goes
/// to the background or quits.
/// </summary>
public class SaveGameSystem : MonoSingleton<SaveGameSystem>
{
    private const string SAVE_KEY = "SaveGame";

    private class SaveFile
    {
        public int Version;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    public int CurrentGameDataVersion { get; set; }

    private SaveFile loadedSave;
    private Dictionary<string, ISaveGameDataHandler> handlers = new Dictionary<string, ISaveGameDataHandler>();

    /// <summary>
    /// False when the stored save was written by a newer version; it is then left untouched.
    /// </summary>
    public bool LoadGame()
    {
        var save = PlayerPrefs.HasKey(SAVE_KEY) ? JsonConvert.DeserializeObject<SaveFile>(GetSaveData()) : new SaveFile { Version = CurrentGameDataVersion };
        if (save.Version > CurrentGameDataVersion)
        {
            return false;
        }

        loadedSave = save;
        foreach (var handler in handlers)
        {
            LoadHandlerData(handler.Key, handler.Value);
        }
        return true;
    }

    public string GetSaveData()
    {
        return PlayerPrefs.GetString(SAVE_KEY, string.Empty);
    }

    public void ClearSaveData()
    {
        PlayerPrefs.DeleteKey(SAVE_KEY);
        loadedSave = null;
    }

    public void RegisterSaveGameData(string key, ISaveGameDataHandler handler)
    {
        handlers[key] = handler;
        if (loadedSave != null)
        {
            LoadHandlerData(key, handler);
        }
    }

    private void LoadHandlerData(string key, ISaveGameDataHandler handler)
    {
        string data;
        if (loadedSave.Data.TryGetValue(key, out data))
        {
            handler.LoadSaveGameData(loadedSave.Version, data);
        }
    }

    private void SaveGame()
    {
        // Nothing is written over a save that was never loaded.
        if (loadedSave == null)
        {
            return;
        }

        loadedSave.Version = CurrentGameDataVersion;
        foreach (var handler in handlers)
        {
            loadedSave.Data[handler.Key] = handler.Value.GetSaveGameData();
        }
        PlayerPrefs.SetString(SAVE_KEY, JsonConvert.SerializeObject(loadedSave));
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            SaveGame();
        }
    }

    protected override void OnApplicationQuit()
    {
        SaveGame();
        base.OnApplicationQuit();
    }
}
