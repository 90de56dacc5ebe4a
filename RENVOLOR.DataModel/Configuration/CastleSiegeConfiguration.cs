/*
 * Holds the persisted castle siege settings and copies them for a given game configuration. Clone
 * makes an empty instance and hands it to AssignValuesOf, which does the work. Plain values and
 * references to shared definitions (maps, item definitions, respawn zones) are copied as they
 * stand. Each collection marked MemberOfAggregate is emptied and refilled with clones of the
 * source's entries, and the same gameConfiguration is passed down into every nested Clone call.
 * The collections have protected setters, so copying refills the existing collection objects
 * rather than replacing them.
 */
using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CastleSiegeConfiguration.
/// </summary>
public partial class CastleSiegeConfiguration
{
    /// <summary>Gets or sets the AttackRespawnArea.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition? AttackRespawnArea { get; set; }

    /// <summary>Gets or sets the CastleSiegeMapDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? CastleSiegeMapDefinition { get; set; }

    /// <summary>Gets or sets the CrownHoldTimeSeconds.</summary>
    public virtual int CrownHoldTimeSeconds { get; set; }

    /// <summary>Gets or sets the DefenseRespawnArea.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition? DefenseRespawnArea { get; set; }

    /// <summary>Gets or sets the Enabled.</summary>
    public virtual bool Enabled { get; set; }

    /// <summary>Gets or sets the GateBuyPrice.</summary>
    public virtual int GateBuyPrice { get; set; }

    /// <summary>Gets or sets the GateRepairCostPerHealthPoint.</summary>
    public virtual int GateRepairCostPerHealthPoint { get; set; }

    /// <summary>Gets or sets the GuildScoreCastleSiege.</summary>
    public virtual int GuildScoreCastleSiege { get; set; }

    /// <summary>Gets or sets the GuildScoreCastleSiegeMembers.</summary>
    public virtual int GuildScoreCastleSiegeMembers { get; set; }

    /// <summary>Gets or sets the LandOfTrialsMapDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? LandOfTrialsMapDefinition { get; set; }

    /// <summary>Gets or sets the MaxAttackingGuilds.</summary>
    public virtual int MaxAttackingGuilds { get; set; }

    /// <summary>Gets or sets the ParticipantRewardMinSeconds.</summary>
    public virtual int ParticipantRewardMinSeconds { get; set; }

    /// <summary>Gets or sets the RegisterMinLevel.</summary>
    public virtual int RegisterMinLevel { get; set; }

    /// <summary>Gets or sets the RegisterMinMembers.</summary>
    public virtual int RegisterMinMembers { get; set; }

    /// <summary>Gets or sets the RepairCostPerUpgradeLevel.</summary>
    public virtual int RepairCostPerUpgradeLevel { get; set; }

    /// <summary>Gets or sets the RewardItemDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? RewardItemDefinition { get; set; }

    /// <summary>Gets or sets the SignOfLordItemDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? SignOfLordItemDefinition { get; set; }

    /// <summary>Gets or sets the SignOfLordItemLevel.</summary>
    public virtual byte SignOfLordItemLevel { get; set; }

    /// <summary>Gets or sets the StatueBuyPrice.</summary>
    public virtual int StatueBuyPrice { get; set; }

    /// <summary>Gets or sets the StatueRepairCostPerHealthPoint.</summary>
    public virtual int StatueRepairCostPerHealthPoint { get; set; }

    /// <summary>Gets or sets the AttackMachineZones.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition> AttackMachineZones { get; protected set; } = null!;

    /// <summary>Gets or sets the DefenseMachineZones.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition> DefenseMachineZones { get; protected set; } = null!;

    /// <summary>Gets or sets the GateDefenseUpgrades.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> GateDefenseUpgrades { get; protected set; } = null!;

    /// <summary>Gets or sets the GateLifeUpgrades.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> GateLifeUpgrades { get; protected set; } = null!;

    /// <summary>Gets or sets the NpcDefinitions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition> NpcDefinitions { get; protected set; } = null!;

    /// <summary>Gets or sets the StateSchedule.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry> StateSchedule { get; protected set; } = null!;

    /// <summary>Gets or sets the StatueDefenseUpgrades.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueDefenseUpgrades { get; protected set; } = null!;

    /// <summary>Gets or sets the StatueLifeUpgrades.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueLifeUpgrades { get; protected set; } = null!;

    /// <summary>Gets or sets the StatueRegenUpgrades.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition> StatueRegenUpgrades { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The new instance is filled by AssignValuesOf, so Clone and assignment into an existing
        // object follow exactly the same copy rules.
        var clone = new CastleSiegeConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The two respawn areas are assigned by reference, unlike the zone collections below, so
        // the source and the copy share these CastleSiegeZoneDefinition objects and a change to
        // one shows in both.
        this.AttackRespawnArea = other.AttackRespawnArea;
        // Map definitions are referenced, not cloned; the gameConfiguration argument is not used
        // to look them up, so the copy points at the very objects the source used.
        this.CastleSiegeMapDefinition = other.CastleSiegeMapDefinition;
        this.CrownHoldTimeSeconds = other.CrownHoldTimeSeconds;
        this.DefenseRespawnArea = other.DefenseRespawnArea;
        // Enabled is copied as a plain flag; nothing in this method checks it, so a disabled
        // configuration is copied in full.
        this.Enabled = other.Enabled;
        this.GateBuyPrice = other.GateBuyPrice;
        this.GateRepairCostPerHealthPoint = other.GateRepairCostPerHealthPoint;
        this.GuildScoreCastleSiege = other.GuildScoreCastleSiege;
        this.GuildScoreCastleSiegeMembers = other.GuildScoreCastleSiegeMembers;
        this.LandOfTrialsMapDefinition = other.LandOfTrialsMapDefinition;
        this.MaxAttackingGuilds = other.MaxAttackingGuilds;
        this.ParticipantRewardMinSeconds = other.ParticipantRewardMinSeconds;
        this.RegisterMinLevel = other.RegisterMinLevel;
        this.RegisterMinMembers = other.RegisterMinMembers;
        this.RepairCostPerUpgradeLevel = other.RepairCostPerUpgradeLevel;
        // Item definitions are shared references as well; SignOfLordItemLevel, copied next, is a
        // plain byte value.
        this.RewardItemDefinition = other.RewardItemDefinition;
        this.SignOfLordItemDefinition = other.SignOfLordItemDefinition;
        this.SignOfLordItemLevel = other.SignOfLordItemLevel;
        this.StatueBuyPrice = other.StatueBuyPrice;
        this.StatueRepairCostPerHealthPoint = other.StatueRepairCostPerHealthPoint;
        // A collection is copied only when both sides hold one; if either is null, the target
        // collection is left untouched, neither cleared nor filled.
        if (this.AttackMachineZones is not null && other.AttackMachineZones is not null)
        {
            // Clearing first makes the result mirror the source: a target holding 5 zones and a
            // source holding 3 ends with exactly 3 new clones, not 8.
            this.AttackMachineZones.Clear();
            foreach (var item in other.AttackMachineZones)
            {
                // Each entry is cloned with the same gameConfiguration, so the copy owns its own
                // zone objects and edits to them don't reach the source, in line with the
                // MemberOfAggregate marking.
                this.AttackMachineZones.Add(item.Clone(gameConfiguration));
            }
        }

        // Same rule as above for the defense machine zones: a null on either side skips this
        // block.
        if (this.DefenseMachineZones is not null && other.DefenseMachineZones is not null)
        {
            this.DefenseMachineZones.Clear();
            foreach (var item in other.DefenseMachineZones)
            {
                this.DefenseMachineZones.Add(item.Clone(gameConfiguration));
            }
        }

        // Each upgrade list is copied independently, so a null collection in one block does not
        // stop the other collections from being copied.
        if (this.GateDefenseUpgrades is not null && other.GateDefenseUpgrades is not null)
        {
            this.GateDefenseUpgrades.Clear();
            foreach (var item in other.GateDefenseUpgrades)
            {
                this.GateDefenseUpgrades.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.GateLifeUpgrades is not null && other.GateLifeUpgrades is not null)
        {
            this.GateLifeUpgrades.Clear();
            foreach (var item in other.GateLifeUpgrades)
            {
                this.GateLifeUpgrades.Add(item.Clone(gameConfiguration));
            }
        }

        // NPC definitions are cloned per entry; their own Clone copies references such as
        // MonsterDefinition as they stand, so the NPC entries are new objects but the monster
        // definitions they refer to are shared.
        if (this.NpcDefinitions is not null && other.NpcDefinitions is not null)
        {
            this.NpcDefinitions.Clear();
            foreach (var item in other.NpcDefinitions)
            {
                this.NpcDefinitions.Add(item.Clone(gameConfiguration));
            }
        }

        // The schedule is copied after the NPC list, but no block reads what another wrote, so the
        // order of these blocks does not change the result.
        if (this.StateSchedule is not null && other.StateSchedule is not null)
        {
            this.StateSchedule.Clear();
            foreach (var item in other.StateSchedule)
            {
                this.StateSchedule.Add(item.Clone(gameConfiguration));
            }
        }

        // Statue defense, life and regen upgrades follow the same clear-and-clone pattern as the
        // gate upgrades.
        if (this.StatueDefenseUpgrades is not null && other.StatueDefenseUpgrades is not null)
        {
            this.StatueDefenseUpgrades.Clear();
            foreach (var item in other.StatueDefenseUpgrades)
            {
                this.StatueDefenseUpgrades.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.StatueLifeUpgrades is not null && other.StatueLifeUpgrades is not null)
        {
            this.StatueLifeUpgrades.Clear();
            foreach (var item in other.StatueLifeUpgrades)
            {
                this.StatueLifeUpgrades.Add(item.Clone(gameConfiguration));
            }
        }

        // This is the last owned collection; after it, every MemberOfAggregate collection of the
        // source that has a non-null counterpart on this object has been replaced by fresh clones.
        if (this.StatueRegenUpgrades is not null && other.StatueRegenUpgrades is not null)
        {
            this.StatueRegenUpgrades.Clear();
            foreach (var item in other.StatueRegenUpgrades)
            {
                this.StatueRegenUpgrades.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
