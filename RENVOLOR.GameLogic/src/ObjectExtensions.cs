namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions for any object.
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// Gets the object as a sequence which holds only this object.
    /// </summary>
    /// <typeparam name="T">The type of the object.</typeparam>
    /// <param name="obj">The object.</param>
    /// <returns>The sequence of the one object.</returns>
    public static IEnumerable<T> GetAsEnumerable<T>(this T obj)
    {
        yield return obj;
    }
}
