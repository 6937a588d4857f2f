/// <summary>
/// A fairy whose type tells normal fairies from event fairies.
/// </summary>
public class Fairy
{
    public enum Type
    {
        Normal,
        Event
    }

    public Type type;
}
