/*
 * Stores a server configuration as JSON. Its maps are written as concrete GameMapDefinition
 * objects in RawMaps, while game code reads them through the JsonIgnore'd Maps. Cloning copies the
 * data-model values and then the Id. Equality and hashing use only the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.GameServerConfiguration"/> which is serialized as JSON with resolved references.
/// </summary>
public class GameServerConfiguration : global::RENVOLOR.DataModel.Configuration.GameServerConfiguration, IIdentifiable, IConvertibleTo<GameServerConfiguration>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="Maps"/>.</summary>
    [JsonPropertyName("maps")]
    public ICollection<GameMapDefinition> RawMaps { get; } = new List<GameMapDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.GameMapDefinition> Maps
    {
        // The first read builds an adapter over RawMaps and caches it in base.Maps, and later
        // reads reuse it. The serializer sees only RawMaps.
        get => base.Maps ?? (base.Maps = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.GameMapDefinition, GameMapDefinition>(this.RawMaps));
        protected set
        {
            // The existing adapter is refilled rather than replaced, since RawMaps is get-only.
            // Each item is added one at a time through the adapter.
            this.Maps.Clear();
            foreach (var item in value)
            {
                this.Maps.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.GameServerConfiguration Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameServerConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.GameServerConfiguration other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // An IIdentifiable of any class with the same Id is equal. Other objects fall back to the
        // base check.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashes only the Id, consistent with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GameServerConfiguration Convert()
    {
        return this;
    }
}
