/// <summary>
/// A monster whose type tells normal, coop and coop boss monsters apart.
/// </summary>
public class Monster
{
    public enum Type
    {
        Normal,
        CoopNormal,
        CoopBoss
    }

    public Type type;
}
