namespace RENVOLOR.Persistence.EntityFramework;

/// <summary>
/// Extensions for persisted objects.
/// </summary>
internal static class IdentifiableExtensions
{
    /// <summary>
    /// Gets the identifier of a persisted object.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <returns>The identifier, or <see cref="Guid.Empty"/> when the object has none.</returns>
    public static Guid GetId(this object? obj) => obj is IIdentifiable identifiable ? identifiable.Id : Guid.Empty;
}
