/// <summary>
/// Holds one shared instance; the private constructor blocks creating others.
/// </summary>
public sealed class SingletonHolder
{
    public static readonly SingletonHolder Instance = new SingletonHolder();

    private SingletonHolder()
    {
    }
}
