/// <summary>
/// The sound effects that AudioManager.PlaySoundEffect takes; one is defined.
/// </summary>
public enum Audio
{
    MONSTER_ATTACK
}
