public class GameVersion : MonoSingleton<GameVersion>
{
    public string versionName = "1.5.2";
    public int versionCode = 152;
    /// <summary>
    /// The save format version; MissionManager migrates saves older than 42.
    /// </summary>
    public int saveVersionNumber = 42;

    public string GetShortVersionString()
    {
        return "v" + versionName;
    }

    public int GetVersionCode()
    {
        return versionCode;
    }

    public int GetSaveVersionNumber()
    {
        return saveVersionNumber;
    }
}
