/*
 * Persists the duel configuration as JSON. The exit gate is serialized through RawExit, and the
 * duel areas are held in the RawDuelAreas list. The data-model Exit and DuelAreas properties are
 * hidden from JSON: Exit shares its base value, and DuelAreas is an adapter over RawDuelAreas, so
 * edits through either view reach the serialized data. Clone and AssignValuesOf copy values and
 * Id, and identity follows the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.DuelConfiguration"/> which is serialized as JSON with resolved references.
/// </summary>
public class DuelConfiguration : global::RENVOLOR.DataModel.Configuration.DuelConfiguration, IIdentifiable, IConvertibleTo<DuelConfiguration>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Exit"/> as its basic model.</summary>
    [JsonPropertyName("exit")]
    public ExitGate? RawExit
    {
        // The cast yields null for an exit gate that is not the persistence ExitGate, so it is not
        // serialized.
        get => this.Exit as ExitGate;
        // A null value is stored as null. The operator does not change behaviour at run time.
        set => this.Exit = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ExitGate? Exit
    {
        get => base.Exit;
        set => base.Exit = value;
    }

    /// <summary>Gets the serialized items of <see cref="DuelAreas"/>.</summary>
    [JsonPropertyName("duelAreas")]
    public ICollection<DuelArea> RawDuelAreas { get; } = new List<DuelArea>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.DuelArea> DuelAreas
    {
        // The adapter over RawDuelAreas is made once and cached in the base property. Areas added
        // through the data-model collection therefore end up in RawDuelAreas.
        get => base.DuelAreas ?? (base.DuelAreas = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.DuelArea, DuelArea>(this.RawDuelAreas));
        protected set
        {
            // The getter supplies the adapter, so this empties and refills RawDuelAreas instead of
            // swapping out the serialized list.
            this.DuelAreas.Clear();
            foreach (var item in value)
            {
                this.DuelAreas.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.DuelConfiguration Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new DuelConfiguration();
        // AssignValuesOf copies the values and the Id into the new persistence instance, so the
        // clone equals the original.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.DuelConfiguration other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id is read from other with GetId, once the base values are in place.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id is equal. Other objects fall back to base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash uses the Id so it agrees with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public DuelConfiguration Convert()
    {
        return this;
    }
}
