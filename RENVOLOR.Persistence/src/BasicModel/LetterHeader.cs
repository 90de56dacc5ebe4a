namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.Interfaces.LetterHeader"/> which is serialized as JSON with resolved references.
/// </summary>
public class LetterHeader : global::RENVOLOR.Interfaces.LetterHeader, IIdentifiable, IConvertibleTo<LetterHeader>
{
    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public LetterHeader Convert()
    {
        return this;
    }
}
