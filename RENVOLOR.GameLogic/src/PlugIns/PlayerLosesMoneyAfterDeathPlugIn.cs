using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// A player who dies loses a share of the zen in his inventory and in his vault, by level and master class, as configured.
/// </summary>
[PlugIn]
[Display(Name = "Zen loss after death", Description = "A player who dies loses a share of the zen in the inventory and in the vault, by level.")]
[Guid("8E41F6A2-3B9D-4C57-A0E8-6D2C91B5F734")]
public class PlayerLosesMoneyAfterDeathPlugIn : IAttackableGotKilledPlugIn, ISupportCustomConfiguration<PlayerLosesMoneyAfterDeathPlugInConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <inheritdoc />
    public PlayerLosesMoneyAfterDeathPlugInConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new PlayerLosesMoneyAfterDeathPlugInConfiguration
    {
        LossesPerLevel =
        [
            new() { MinimumLevel = 10, MoneyLossPercentage = 1 },
            new() { MinimumLevel = 150, MoneyLossPercentage = 2 },
            new() { MinimumLevel = 220, MoneyLossPercentage = 3 },
            new() { MinimumLevel = 0, IsMaster = true, MoneyLossPercentage = 4 },
        ],
    };

    /// <inheritdoc />
    public ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker? killer)
    {
        if (killed is not Player { SelectedCharacter: { } character } player)
        {
            return ValueTask.CompletedTask;
        }

        var isMaster = character.CharacterClass?.IsMasterClass ?? false;
        var loss = (this.Configuration ?? (PlayerLosesMoneyAfterDeathPlugInConfiguration)this.CreateDefaultConfig()).LossesPerLevel
            .Where(l => l.IsMaster == isMaster && l.MinimumLevel <= player.Level)
            .MaxBy(l => l.MinimumLevel);
        if (loss is null)
        {
            return ValueTask.CompletedTask;
        }

        if (character.Inventory is { } inventory && loss.MoneyLossPercentage > 0)
        {
            inventory.Money -= (int)(inventory.Money * loss.MoneyLossPercentage / 100);
        }

        if (player.Account?.Vault is { } vault && loss.VaultMoneyLossPercentage > 0)
        {
            vault.Money -= (int)(vault.Money * loss.VaultMoneyLossPercentage / 100);
        }

        return ValueTask.CompletedTask;
    }
}

/// <summary>
/// The configuration of the <see cref="PlayerLosesMoneyAfterDeathPlugIn"/>.
/// </summary>
public class PlayerLosesMoneyAfterDeathPlugInConfiguration
{
    /// <summary>
    /// Gets or sets the losses per level; a player takes the row of the highest minimum level he reached
    /// among the rows of his kind (master class or not).
    /// </summary>
    public List<LossPerLevel> LossesPerLevel { get; set; } = [];

    /// <summary>
    /// The losses from a minimum level on.
    /// </summary>
    public class LossPerLevel
    {
        /// <summary>Gets or sets the minimum level.</summary>
        public int MinimumLevel { get; set; }

        /// <summary>Gets or sets a value indicating whether the row is for master classes.</summary>
        public bool IsMaster { get; set; }

        /// <summary>Gets or sets the share of the inventory zen which is lost, in percent.</summary>
        public double MoneyLossPercentage { get; set; }

        /// <summary>Gets or sets the share of the vault zen which is lost, in percent.</summary>
        public double VaultMoneyLossPercentage { get; set; }
    }
}
