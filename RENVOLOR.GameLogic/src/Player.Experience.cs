using System.Runtime.CompilerServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.Views.Character;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The experience a player gains by kills, and the level-ups it brings.
/// </summary>
public partial class Player
{
    private static readonly ConditionalWeakTable<GameConfiguration, long[]> MasterExperienceTables = new();

    /// <summary>
    /// Gives the player the experience of a kill: the base experience of the killed object's level (less, when the
    /// player is more than 10 levels above it), times the experience rate of the configuration, the experience
    /// multiplier of the map, the player's bonus experience rate and the happy hour; then the
    /// <see cref="IExperienceCalculationPlugIn"/>s may change it. The character levels up as far as its experience
    /// reaches in the experience table, up to the maximum level. A master class character at the maximum level gains
    /// master experience instead: from monsters of the minimum level for it, at the master experience rate and
    /// without the reduction for the level difference; it rises in master levels by the master experience formula,
    /// with one master level-up point each.
    /// </summary>
    /// <param name="killed">The killed object.</param>
    /// <returns>The gained experience.</returns>
    public async ValueTask<long> AddExperienceForKillAsync(IAttackable killed)
    {
        if (this.SelectedCharacter is not { } character || this.Attributes is not { } attributes)
        {
            return 0;
        }

        var configuration = this.GameContext.Configuration;
        var killedLevel = killed.Attributes[Stats.Level];
        var isMaster = character.CharacterClass?.IsMasterClass == true && this.Level >= configuration.MaximumLevel;
        if (isMaster && killedLevel < configuration.MinimumMonsterLevelForMasterExperience)
        {
            return 0;
        }

        var experience = (killedLevel + 25) * killedLevel / 3.0;
        if (!isMaster && this.Level > killedLevel + 10)
        {
            experience *= (killedLevel + 10) / this.Level;
        }

        var mapMultiplier = this.CurrentMap?.Definition.ExpMultiplier is > 0 and var m ? m : 1;
        experience *= (isMaster ? configuration.MasterExperienceRate : configuration.ExperienceRate) * mapMultiplier * (1 + attributes[Stats.BonusExperienceRate]) * HappyHourPlugIn.GetMultiplier(this.GameContext);
        var args = new ExperienceCalculationArgs(killed, isMaster, experience);
        if (this.GameContext.PlugInManager.GetPlugInPoint<IExperienceCalculationPlugIn>() is { } calculation)
        {
            await calculation.CalculateExperienceAsync(this, args).ConfigureAwait(false);
        }

        var gained = (long)Math.Round(args.Experience);
        if (gained <= 0)
        {
            return 0;
        }

        var total = isMaster ? character.MasterExperience += gained : character.Experience += gained;
        if (this.GameContext.PlugInManager.GetPlugInPoint<IPlayerGainedExperiencePlugIn>() is { } gainedExperience)
        {
            await gainedExperience.PlayerGainedExperienceAsync(this, (int)Math.Min(gained, int.MaxValue), killed, isMaster).ConfigureAwait(false);
        }

        var levelAttribute = isMaster ? Stats.MasterLevel : Stats.Level;
        var table = isMaster
            ? MasterExperienceTables.GetValue(configuration, c => GameLogic.GameContext.BuildExperienceTable(c.MasterExperienceFormula, c.MaximumMasterLevel))
            : this.GameContext.ExperienceTable;
        var previousLevel = (int)attributes[levelAttribute];
        var level = previousLevel;
        var maximum = Math.Min(isMaster ? configuration.MaximumMasterLevel : configuration.MaximumLevel, table.Length - 1);
        while (level < maximum && table[level + 1] > 0 && total >= table[level + 1])
        {
            level++;
        }

        if (level == previousLevel)
        {
            return gained;
        }

        attributes[levelAttribute] = level;
        if (isMaster)
        {
            character.MasterLevelUpPoints += level - previousLevel;
            await this.InvokeViewPlugInAsync<IUpdateLevelPlugIn>(p => p.UpdateMasterLevelAsync()).ConfigureAwait(false);
        }
        else
        {
            this.GameContext.PlugInManager.GetPlugInPoint<ICharacterLevelUpPlugIn>()?.CharacterLeveledUp(this);
            await this.InvokeViewPlugInAsync<IUpdateLevelPlugIn>(p => p.UpdateLevelAsync()).ConfigureAwait(false);
        }

        await this.ForEachWorldObserverAsync<IShowEffectPlugIn>(p => p.ShowEffectAsync(this, IShowEffectPlugIn.EffectType.LevelUp), true).ConfigureAwait(false);
        return gained;
    }
}
