using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MagicEffectDefinition.
/// </summary>
public partial class MagicEffectDefinition
{
    /// <summary>Gets or sets the Chance.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Chance { get; set; }

    /// <summary>Gets or sets the ChancePvp.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? ChancePvp { get; set; }

    /// <summary>Gets or sets the Duration.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Duration { get; set; }

    /// <summary>Gets or sets the DurationDependsOnTargetLevel.</summary>
    public virtual bool DurationDependsOnTargetLevel { get; set; }

    /// <summary>Gets or sets the DurationPvp.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? DurationPvp { get; set; }

    /// <summary>Gets or sets the InformObservers.</summary>
    public virtual bool InformObservers { get; set; }

    /// <summary>Gets or sets the MonsterTargetLevelDivisor.</summary>
    public virtual float MonsterTargetLevelDivisor { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the PlayerTargetLevelDivisor.</summary>
    public virtual float PlayerTargetLevelDivisor { get; set; }

    /// <summary>Gets or sets the SendDuration.</summary>
    public virtual bool SendDuration { get; set; }

    /// <summary>Gets or sets the StopByDeath.</summary>
    public virtual bool StopByDeath { get; set; }

    /// <summary>Gets or sets the SubType.</summary>
    public virtual byte SubType { get; set; }

    /// <summary>Gets or sets the PowerUpDefinitions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> PowerUpDefinitions { get; protected set; } = null!;

    /// <summary>Gets or sets the PowerUpDefinitionsPvp.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> PowerUpDefinitionsPvp { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MagicEffectDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MagicEffectDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MagicEffectDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Chance = other.Chance;
        this.ChancePvp = other.ChancePvp;
        this.Duration = other.Duration;
        this.DurationDependsOnTargetLevel = other.DurationDependsOnTargetLevel;
        this.DurationPvp = other.DurationPvp;
        this.InformObservers = other.InformObservers;
        this.MonsterTargetLevelDivisor = other.MonsterTargetLevelDivisor;
        this.Name = other.Name;
        this.Number = other.Number;
        this.PlayerTargetLevelDivisor = other.PlayerTargetLevelDivisor;
        this.SendDuration = other.SendDuration;
        this.StopByDeath = other.StopByDeath;
        this.SubType = other.SubType;
        if (this.PowerUpDefinitions is not null && other.PowerUpDefinitions is not null)
        {
            this.PowerUpDefinitions.Clear();
            foreach (var item in other.PowerUpDefinitions)
            {
                this.PowerUpDefinitions.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.PowerUpDefinitionsPvp is not null && other.PowerUpDefinitionsPvp is not null)
        {
            this.PowerUpDefinitionsPvp.Clear();
            foreach (var item in other.PowerUpDefinitionsPvp)
            {
                this.PowerUpDefinitionsPvp.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
