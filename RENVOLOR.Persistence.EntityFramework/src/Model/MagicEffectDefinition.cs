namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MagicEffectDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MagicEffectDefinition), Schema = "config")]
internal partial class MagicEffectDefinition : RENVOLOR.DataModel.Configuration.MagicEffectDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Chance"/>.</summary>
    public Guid? ChanceId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Chance"/>.</summary>
    [ForeignKey(nameof(ChanceId))]
    public PowerUpDefinitionValue? RawChance
    {
        get => base.Chance as PowerUpDefinitionValue;
        set => base.Chance = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Chance
    {
        get => base.Chance;
        set
        {
            base.Chance = value;
            this.ChanceId = this.RawChance?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="ChancePvp"/>.</summary>
    public Guid? ChancePvpId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ChancePvp"/>.</summary>
    [ForeignKey(nameof(ChancePvpId))]
    public PowerUpDefinitionValue? RawChancePvp
    {
        get => base.ChancePvp as PowerUpDefinitionValue;
        set => base.ChancePvp = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? ChancePvp
    {
        get => base.ChancePvp;
        set
        {
            base.ChancePvp = value;
            this.ChancePvpId = this.RawChancePvp?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="Duration"/>.</summary>
    public Guid? DurationId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Duration"/>.</summary>
    [ForeignKey(nameof(DurationId))]
    public PowerUpDefinitionValue? RawDuration
    {
        get => base.Duration as PowerUpDefinitionValue;
        set => base.Duration = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Duration
    {
        get => base.Duration;
        set
        {
            base.Duration = value;
            this.DurationId = this.RawDuration?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="DurationPvp"/>.</summary>
    public Guid? DurationPvpId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="DurationPvp"/>.</summary>
    [ForeignKey(nameof(DurationPvpId))]
    public PowerUpDefinitionValue? RawDurationPvp
    {
        get => base.DurationPvp as PowerUpDefinitionValue;
        set => base.DurationPvp = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? DurationPvp
    {
        get => base.DurationPvp;
        set
        {
            base.DurationPvp = value;
            this.DurationPvpId = this.RawDurationPvp?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="PowerUpDefinitions"/>.</summary>
    public ICollection<PowerUpDefinition> RawPowerUpDefinitions { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> PowerUpDefinitions => base.PowerUpDefinitions ??= new CollectionAdapter<RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawPowerUpDefinitions);

    /// <summary>Gets the mapped collection behind <see cref="PowerUpDefinitionsPvp"/>.</summary>
    public ICollection<PowerUpDefinition> RawPowerUpDefinitionsPvp { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> PowerUpDefinitionsPvp => base.PowerUpDefinitionsPvp ??= new CollectionAdapter<RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawPowerUpDefinitionsPvp);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
