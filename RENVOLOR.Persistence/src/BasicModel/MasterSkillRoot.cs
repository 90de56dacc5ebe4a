/*
 * Persistence-side master skill root that adds identity handling to its data-model base. Clone
 * returns a new instance of this type filled through AssignValuesOf, which copies the base values
 * and then the identifier. Equality and hashing compare only Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MasterSkillRoot"/> which is serialized as JSON with resolved references.
/// </summary>
public class MasterSkillRoot : global::RENVOLOR.DataModel.Configuration.MasterSkillRoot, IIdentifiable, IConvertibleTo<MasterSkillRoot>
{
    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MasterSkillRoot Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Creating this type rather than the base type keeps the identity-based Equals on the
        // copy.
        var clone = new MasterSkillRoot();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MasterSkillRoot other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Taken from other after the base copy, so the copy's Id matches the source as GetId
        // reports it.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Same Id means equal for any IIdentifiable, regardless of its concrete type.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Id-only hash, consistent with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MasterSkillRoot Convert()
    {
        return this;
    }
}
