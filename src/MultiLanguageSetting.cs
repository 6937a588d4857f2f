/// <summary>
/// Picks the font asset of the game's language; fonts are art and not shipped.
/// </summary>
public class MultiLanguageSetting : MonoSingleton<MultiLanguageSetting>
{
    public string language = "en";

    public string FontAsset { get; private set; }

    public void setLanguageAsset()
    {
        FontAsset = "font_" + language;
    }
}
