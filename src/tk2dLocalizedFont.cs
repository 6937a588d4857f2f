using UnityEngine;

/// <summary>
/// Gives the text mesh beside it the font of the game's language.
/// </summary>
public class tk2dLocalizedFont : MonoBehaviour
{
    public void LocalizeAsset()
    {
        GetComponent<tk2dTextMesh>().font = MonoSingleton<MultiLanguageSetting>.Instance.FontAsset;
    }
}
