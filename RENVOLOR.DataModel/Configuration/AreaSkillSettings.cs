namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted AreaSkillSettings.
/// </summary>
public partial class AreaSkillSettings
{
    /// <summary>Gets or sets the DelayBetweenHits.</summary>
    public virtual TimeSpan DelayBetweenHits { get; set; }

    /// <summary>Gets or sets the DelayPerOneDistance.</summary>
    public virtual TimeSpan DelayPerOneDistance { get; set; }

    /// <summary>Gets or sets the EffectRange.</summary>
    public virtual int EffectRange { get; set; }

    /// <summary>Gets or sets the FrustumDistance.</summary>
    public virtual float FrustumDistance { get; set; }

    /// <summary>Gets or sets the FrustumEndWidth.</summary>
    public virtual float FrustumEndWidth { get; set; }

    /// <summary>Gets or sets the FrustumStartWidth.</summary>
    public virtual float FrustumStartWidth { get; set; }

    /// <summary>Gets or sets the HitChancePerDistanceMultiplier.</summary>
    public virtual float HitChancePerDistanceMultiplier { get; set; }

    /// <summary>Gets or sets the MaximumNumberOfHitsPerAttack.</summary>
    public virtual int MaximumNumberOfHitsPerAttack { get; set; }

    /// <summary>Gets or sets the MaximumNumberOfHitsPerTarget.</summary>
    public virtual int MaximumNumberOfHitsPerTarget { get; set; }

    /// <summary>Gets or sets the MinimumNumberOfHitsPerAttack.</summary>
    public virtual int MinimumNumberOfHitsPerAttack { get; set; }

    /// <summary>Gets or sets the MinimumNumberOfHitsPerTarget.</summary>
    public virtual int MinimumNumberOfHitsPerTarget { get; set; }

    /// <summary>Gets or sets the ProjectileCount.</summary>
    public virtual int ProjectileCount { get; set; }

    /// <summary>Gets or sets the TargetAreaDiameter.</summary>
    public virtual float TargetAreaDiameter { get; set; }

    /// <summary>Gets or sets the UseDeferredHits.</summary>
    public virtual bool UseDeferredHits { get; set; }

    /// <summary>Gets or sets the UseFrustumFilter.</summary>
    public virtual bool UseFrustumFilter { get; set; }

    /// <summary>Gets or sets the UseTargetAreaFilter.</summary>
    public virtual bool UseTargetAreaFilter { get; set; }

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
