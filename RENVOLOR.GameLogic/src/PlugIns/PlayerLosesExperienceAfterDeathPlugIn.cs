using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// A player who dies loses a share of experience, by level, master class and hero state, as configured.
/// </summary>
[PlugIn]
[Display(Name = "Experience loss after death", Description = "A player who dies loses a share of experience, by level and hero state.")]
[Guid("5C2D8B4E-7A31-4F0C-9E62-1B8D3F47A9C5")]
public class PlayerLosesExperienceAfterDeathPlugIn : IAttackableGotKilledPlugIn, ISupportCustomConfiguration<PlayerLosesExperienceAfterDeathPlugInConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <inheritdoc />
    public PlayerLosesExperienceAfterDeathPlugInConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig()
    {
        static List<PlayerLosesExperienceAfterDeathPlugInConfiguration.LossPerStage> Row(double normal) =>
        [
            new(HeroState.Normal, normal),
            new(HeroState.Ghost, normal),
            new(HeroState.Hero, normal),
            new(HeroState.Ambitious, normal),
            new(HeroState.Warning, 5),
            new(HeroState.PlayerKiller1stStage, 10),
            new(HeroState.PlayerKiller2ndStage, 20),
        ];

        return new PlayerLosesExperienceAfterDeathPlugInConfiguration
        {
            LossesPerLevel =
            [
                new(10, false, Row(3)),
                new(150, false, Row(2)),
                new(220, false, Row(1)),
                new(0, true, Row(1)),
            ],
        };
    }

    /// <inheritdoc />
    public ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker? killer)
    {
        if (killed is not Player { SelectedCharacter: { } character } player
            || (this.Configuration ?? (PlayerLosesExperienceAfterDeathPlugInConfiguration)this.CreateDefaultConfig()).GetLoss(player.Level, character.CharacterClass?.IsMasterClass ?? false, character.State) is not { } percentage
            || percentage <= 0)
        {
            return ValueTask.CompletedTask;
        }

        if (character.CharacterClass?.IsMasterClass ?? false)
        {
            character.MasterExperience -= (long)(character.MasterExperience * percentage / 100);
            return ValueTask.CompletedTask;
        }

        // The loss is a share of the experience of the current level; the player never drops below it.
        var table = player.GameContext.ExperienceTable;
        var level = Math.Clamp(player.Level, 0, table.Length - 1);
        var levelStart = table[level];
        var span = level + 1 < table.Length ? table[level + 1] - levelStart : 0;
        character.Experience = Math.Max(Math.Min(levelStart, character.Experience), character.Experience - (long)(span * percentage / 100));
        return ValueTask.CompletedTask;
    }
}

/// <summary>
/// The configuration of the <see cref="PlayerLosesExperienceAfterDeathPlugIn"/>.
/// </summary>
public class PlayerLosesExperienceAfterDeathPlugInConfiguration
{
    /// <summary>
    /// Gets or sets the losses per level; a player takes the row of the highest minimum level he reached
    /// among the rows of his kind (master class or not).
    /// </summary>
    public List<LossPerLevel> LossesPerLevel { get; set; } = [];

    /// <summary>
    /// Gets the loss in percent for a player of the given level, class kind and hero state.
    /// </summary>
    /// <param name="level">The level.</param>
    /// <param name="isMaster">If set to <c>true</c>, the player has a master class.</param>
    /// <param name="state">The hero state.</param>
    /// <returns>The loss in percent, or <c>null</c> if no row applies.</returns>
    public double? GetLoss(int level, bool isMaster, HeroState state) =>
        this.LossesPerLevel.Where(l => l.IsMaster == isMaster && l.MinimumLevel <= level)
            .MaxBy(l => l.MinimumLevel)?.Losses.FirstOrDefault(s => s.State == state)?.ExperienceLossPercentage;

    /// <summary>
    /// The losses from a minimum level on.
    /// </summary>
    public class LossPerLevel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LossPerLevel"/> class.
        /// </summary>
        public LossPerLevel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LossPerLevel"/> class.
        /// </summary>
        /// <param name="minimumLevel">The minimum level.</param>
        /// <param name="isMaster">If set to <c>true</c>, the row is for master classes.</param>
        /// <param name="losses">The losses per hero state.</param>
        public LossPerLevel(int minimumLevel, bool isMaster, List<LossPerStage> losses)
        {
            this.MinimumLevel = minimumLevel;
            this.IsMaster = isMaster;
            this.Losses = losses;
        }

        /// <summary>Gets or sets the minimum level.</summary>
        public int MinimumLevel { get; set; }

        /// <summary>Gets or sets a value indicating whether the row is for master classes.</summary>
        public bool IsMaster { get; set; }

        /// <summary>Gets or sets the losses per hero state.</summary>
        public List<LossPerStage> Losses { get; set; } = [];
    }

    /// <summary>
    /// The loss of one hero state.
    /// </summary>
    public class LossPerStage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LossPerStage"/> class.
        /// </summary>
        public LossPerStage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LossPerStage"/> class.
        /// </summary>
        /// <param name="state">The hero state.</param>
        /// <param name="experienceLossPercentage">The experience loss in percent.</param>
        public LossPerStage(HeroState state, double experienceLossPercentage)
        {
            this.State = state;
            this.ExperienceLossPercentage = experienceLossPercentage;
        }

        /// <summary>Gets or sets the hero state.</summary>
        public HeroState State { get; set; }

        /// <summary>Gets or sets the experience loss in percent.</summary>
        public double ExperienceLossPercentage { get; set; }
    }
}
