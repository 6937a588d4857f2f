/// <summary>
/// Creates a Timeout that ends the given number of seconds from now.
/// </summary>
public static class TimeoutHelper
{
    public static Timeout CreateTimeout(float seconds)
    {
        return new Timeout(seconds);
    }
}
