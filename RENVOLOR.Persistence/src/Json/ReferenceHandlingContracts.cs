namespace RENVOLOR.Persistence.Json;

public interface IConvertibleTo<out TTarget>
    where TTarget : class
{
    /// <summary>
    /// Conversion may yield null, so callers must handle a missing target.
    /// </summary>
    TTarget? Convert();
}

/// <summary>
/// Reference-preservation handler contract: exposes the current reference resolver so
/// serializers can resolve references without knowing the concrete data source.
/// </summary>
public interface IIdReferenceHandler
{
    System.Text.Json.Serialization.ReferenceResolver Current { get; }
}
