namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted AreaSkillSettings.
/// </summary>
public partial class AreaSkillSettings
{
    /// <summary>Gets or sets the DelayBetweenHits.</summary>
    public TimeSpan DelayBetweenHits { get; set; }

    /// <summary>Gets or sets the DelayPerOneDistance.</summary>
    public TimeSpan DelayPerOneDistance { get; set; }

    /// <summary>Gets or sets the EffectRange.</summary>
    public int EffectRange { get; set; }

    /// <summary>Gets or sets the FrustumDistance.</summary>
    public float FrustumDistance { get; set; }

    /// <summary>Gets or sets the FrustumEndWidth.</summary>
    public float FrustumEndWidth { get; set; }

    /// <summary>Gets or sets the FrustumStartWidth.</summary>
    public float FrustumStartWidth { get; set; }

    /// <summary>Gets or sets the HitChancePerDistanceMultiplier.</summary>
    public float HitChancePerDistanceMultiplier { get; set; }

    /// <summary>Gets or sets the MaximumNumberOfHitsPerAttack.</summary>
    public int MaximumNumberOfHitsPerAttack { get; set; }

    /// <summary>Gets or sets the MaximumNumberOfHitsPerTarget.</summary>
    public int MaximumNumberOfHitsPerTarget { get; set; }

    /// <summary>Gets or sets the MinimumNumberOfHitsPerAttack.</summary>
    public int MinimumNumberOfHitsPerAttack { get; set; }

    /// <summary>Gets or sets the MinimumNumberOfHitsPerTarget.</summary>
    public int MinimumNumberOfHitsPerTarget { get; set; }

    /// <summary>Gets or sets the ProjectileCount.</summary>
    public int ProjectileCount { get; set; }

    /// <summary>Gets or sets the TargetAreaDiameter.</summary>
    public float TargetAreaDiameter { get; set; }

    /// <summary>Gets or sets the UseDeferredHits.</summary>
    public bool UseDeferredHits { get; set; }

    /// <summary>Gets or sets the UseFrustumFilter.</summary>
    public bool UseFrustumFilter { get; set; }

    /// <summary>Gets or sets the UseTargetAreaFilter.</summary>
    public bool UseTargetAreaFilter { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual AreaSkillSettings Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new AreaSkillSettings();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(AreaSkillSettings other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.DelayBetweenHits = other.DelayBetweenHits;
        this.DelayPerOneDistance = other.DelayPerOneDistance;
        this.EffectRange = other.EffectRange;
        this.FrustumDistance = other.FrustumDistance;
        this.FrustumEndWidth = other.FrustumEndWidth;
        this.FrustumStartWidth = other.FrustumStartWidth;
        this.HitChancePerDistanceMultiplier = other.HitChancePerDistanceMultiplier;
        this.MaximumNumberOfHitsPerAttack = other.MaximumNumberOfHitsPerAttack;
        this.MaximumNumberOfHitsPerTarget = other.MaximumNumberOfHitsPerTarget;
        this.MinimumNumberOfHitsPerAttack = other.MinimumNumberOfHitsPerAttack;
        this.MinimumNumberOfHitsPerTarget = other.MinimumNumberOfHitsPerTarget;
        this.ProjectileCount = other.ProjectileCount;
        this.TargetAreaDiameter = other.TargetAreaDiameter;
        this.UseDeferredHits = other.UseDeferredHits;
        this.UseFrustumFilter = other.UseFrustumFilter;
        this.UseTargetAreaFilter = other.UseTargetAreaFilter;
    }
}
