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
    /// <summary>
    /// Gives the player the experience of a kill: the base experience of the killed object's level (less, when the
    /// player is more than 10 levels above it), times the experience rate of the configuration, the experience
    /// multiplier of the map, the player's bonus experience rate and the happy hour; then the
    /// <see cref="IExperienceCalculationPlugIn"/>s may change it. The character levels up as far as its experience
    /// reaches in the experience table, up to the maximum level.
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
        var experience = (killedLevel + 25) * killedLevel / 3.0;
        if (this.Level > killedLevel + 10)
        {
            experience *= (killedLevel + 10) / this.Level;
        }

        var mapMultiplier = this.CurrentMap?.Definition.ExpMultiplier is > 0 and var m ? m : 1;
        experience *= configuration.ExperienceRate * mapMultiplier * (1 + attributes[Stats.BonusExperienceRate]) * HappyHourPlugIn.GetMultiplier(this.GameContext);
        var args = new ExperienceCalculationArgs(killed, false, experience);
        if (this.GameContext.PlugInManager.GetPlugInPoint<IExperienceCalculationPlugIn>() is { } calculation)
        {
            await calculation.CalculateExperienceAsync(this, args).ConfigureAwait(false);
        }

        var gained = (long)Math.Round(args.Experience);
        if (gained <= 0)
        {
            return 0;
        }

        character.Experience += gained;
        var table = this.GameContext.ExperienceTable;
        var level = this.Level;
        var maximum = Math.Min(configuration.MaximumLevel, table.Length - 1);
        var leveledUp = false;
        while (level < maximum && table[level + 1] > 0 && character.Experience >= table[level + 1])
        {
            level++;
            leveledUp = true;
        }

        if (leveledUp)
        {
            attributes[Stats.Level] = level;
            this.GameContext.PlugInManager.GetPlugInPoint<ICharacterLevelUpPlugIn>()?.CharacterLeveledUp(this);
            await this.InvokeViewPlugInAsync<IUpdateLevelPlugIn>(p => p.UpdateLevelAsync()).ConfigureAwait(false);
            await this.ForEachWorldObserverAsync<IShowEffectPlugIn>(p => p.ShowEffectAsync(this, IShowEffectPlugIn.EffectType.LevelUp), true).ConfigureAwait(false);
        }

        return gained;
    }
}
