namespace RENVOLOR.GameLogic;

/// <summary>
/// Hands out the ids of the objects of the game world.
/// </summary>
internal static class ObjectIds
{
    private static int last;

    /// <summary>
    /// Gets the next id; 0 is never given.
    /// </summary>
    /// <returns>The id.</returns>
    public static ushort Next()
    {
        while (true)
        {
            var id = (ushort)Interlocked.Increment(ref last);
            if (id != 0)
            {
                return id;
            }
        }
    }
}
