/// <summary>
/// The background tracks AudioManager.ChangeBGM switches between: an intro and a loop.
/// </summary>
public enum Music
{
    BGM_INTRO,
    BGM_LOOP
}
