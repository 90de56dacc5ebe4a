/*
 * Basic-model AppearanceData: the CharacterClass reference and the EquippedItems collection are
 * hidden from JSON and exposed again as RawCharacterClass and RawEquippedItems under their JSON
 * names, typed with the basic models. EquippedItems wraps RawEquippedItems in a CollectionAdapter,
 * so the data model view and the JSON list share the same items. Clone, Id copying and Id-based
 * equality follow the same pattern as the other basic models.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.AppearanceData"/> which is serialized as JSON with resolved references.
/// </summary>
public class AppearanceData : global::RENVOLOR.DataModel.Entities.AppearanceData, IIdentifiable, IConvertibleTo<AppearanceData>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="CharacterClass"/> as its basic model.</summary>
    [JsonPropertyName("characterClass")]
    public CharacterClass? RawCharacterClass
    {
        // Null whenever CharacterClass holds a CharacterClass that is not the basic model.
        get => this.CharacterClass as CharacterClass;
        set => this.CharacterClass = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.CharacterClass? CharacterClass
    {
        get => base.CharacterClass;
        set => base.CharacterClass = value;
    }

    /// <summary>Gets the serialized items of <see cref="EquippedItems"/>.</summary>
    [JsonPropertyName("equippedItems")]
    public ICollection<ItemAppearance> RawEquippedItems { get; } = new List<ItemAppearance>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.ItemAppearance> EquippedItems
    {
        // The wrapper is created on the first read and cached in the base property; each later
        // read reuses it.
        get => base.EquippedItems ?? (base.EquippedItems = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.ItemAppearance, ItemAppearance>(this.RawEquippedItems));
        protected set
        {
            // Clearing and re-adding through the adapter keeps RawEquippedItems as the one store
            // instead of swapping in the given collection.
            this.EquippedItems.Clear();
            foreach (var item in value)
            {
                this.EquippedItems.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.AppearanceData Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The copy is the basic type, keeping its Raw members.
        var clone = new AppearanceData();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.AppearanceData other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Only Id feeds the hash, matching Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public AppearanceData Convert()
    {
        return this;
    }
}
