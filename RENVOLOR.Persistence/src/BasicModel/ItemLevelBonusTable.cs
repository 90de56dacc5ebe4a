/*
 * Extends the data-model bonus table with a Guid identity and a JSON-facing list. System.Text.Json
 * sees RawBonusPerLevel, while the ignored BonusPerLevel override offers data-model code a lazily
 * created adapter over that list. Clone builds a fresh instance and fills it through
 * AssignValuesOf, and equality and hashing rest on Id alone.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemLevelBonusTable : global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable, IIdentifiable, IConvertibleTo<ItemLevelBonusTable>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="BonusPerLevel"/>.</summary>
    [JsonPropertyName("bonusPerLevel")]
    public ICollection<LevelBonus> RawBonusPerLevel { get; } = new List<LevelBonus>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.LevelBonus> BonusPerLevel
    {
        // On first read the adapter is created over RawBonusPerLevel and cached in the base
        // property, so later reads return that same adapter instead of building a new one.
        get => base.BonusPerLevel ?? (base.BonusPerLevel = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.LevelBonus, LevelBonus>(this.RawBonusPerLevel));
        protected set
        {
            // Clearing and refilling through the getter keeps the cached adapter and
            // RawBonusPerLevel in place rather than swapping in the assigned collection.
            this.BonusPerLevel.Clear();
            foreach (var item in value)
            {
                this.BonusPerLevel.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemLevelBonusTable();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Runs after the base copy, so the identifier obtained from the source replaces the empty
        // Guid a new instance starts with.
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
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemLevelBonusTable Convert()
    {
        return this;
    }
}
