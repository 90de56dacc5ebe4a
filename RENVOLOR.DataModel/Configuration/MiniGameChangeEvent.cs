using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MiniGameChangeEvent.
/// </summary>
public partial class MiniGameChangeEvent
{
    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the Index.</summary>
    public virtual int Index { get; set; }

    /// <summary>Gets or sets the Message.</summary>
    public virtual LocalizedString Message { get; set; }

    /// <summary>Gets or sets the MinimumTargetLevel.</summary>
    public virtual short? MinimumTargetLevel { get; set; }

    /// <summary>Gets or sets the MultiplyKillsByPlayers.</summary>
    public virtual bool MultiplyKillsByPlayers { get; set; }

    /// <summary>Gets or sets the NumberOfKills.</summary>
    public virtual short NumberOfKills { get; set; }

    /// <summary>Gets or sets the SpawnArea.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterSpawnArea? SpawnArea { get; set; }

    /// <summary>Gets or sets the Target.</summary>
    public virtual RENVOLOR.DataModel.Configuration.KillTarget Target { get; set; }

    /// <summary>Gets or sets the TargetDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterDefinition? TargetDefinition { get; set; }

    /// <summary>Gets or sets the TerrainChanges.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MiniGameTerrainChange> TerrainChanges { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MiniGameChangeEvent Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameChangeEvent();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MiniGameChangeEvent other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Description = other.Description;
        this.Index = other.Index;
        this.Message = other.Message;
        this.MinimumTargetLevel = other.MinimumTargetLevel;
        this.MultiplyKillsByPlayers = other.MultiplyKillsByPlayers;
        this.NumberOfKills = other.NumberOfKills;
        this.SpawnArea = other.SpawnArea;
        this.Target = other.Target;
        this.TargetDefinition = other.TargetDefinition;
        if (this.TerrainChanges is not null && other.TerrainChanges is not null)
        {
            this.TerrainChanges.Clear();
            foreach (var item in other.TerrainChanges)
            {
                this.TerrainChanges.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
