namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption"/> which is serialized as JSON with resolved references.
/// </summary>
public class IncreasableItemOption : global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption, IIdentifiable, IConvertibleTo<IncreasableItemOption>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="LevelDependentOptions"/>.</summary>
    [JsonPropertyName("levelDependentOptions")]
    public ICollection<ItemOptionOfLevel> RawLevelDependentOptions { get; } = new List<ItemOptionOfLevel>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel> LevelDependentOptions
    {
        get => base.LevelDependentOptions ?? (base.LevelDependentOptions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel, ItemOptionOfLevel>(this.RawLevelDependentOptions));
        protected set
        {
            this.LevelDependentOptions.Clear();
            foreach (var item in value)
            {
                this.LevelDependentOptions.Add(item);
            }
        }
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
    public IncreasableItemOption Convert()
    {
        return this;
    }
}
