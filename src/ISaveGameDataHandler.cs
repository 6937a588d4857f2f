/*
 * Handlers supply their save string and load one with its writer's version.
 */
namespace SaveGameSystems
{
    public interface ISaveGameDataHandler
    {
        string GetSaveGameData();

        void LoadSaveGameData(int versionNumber, string dataString);
    }
}
