// Stand-in for the localization package: Language.Get reads the game's strings file
// (src/Strings.json, copied beside the program); a missing key comes back as itself.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

public static class Language
{
    private static Dictionary<string, Dictionary<string, string>> sheets;

    public static string Get(string key, string sheet)
    {
        if (sheets == null)
        {
            sheets = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Strings.json")));
        }
        Dictionary<string, string> texts;
        string text;
        return sheets.TryGetValue(sheet, out texts) && texts.TryGetValue(key, out text) ? text : key;
    }
}
