using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Composition;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The configuration of the plug-in <see cref="LearnSkillsByLevelPlugIn"/>.
/// </summary>
public class LearnSkillsByLevelPlugInConfiguration
{
    /// <summary>
    /// Returns a configuration with the default skills per level:
    /// for each of seven groups of four skill numbers starting at 700,
    /// the first skill is learned at level 80, the second at level 150 and the third at level 220.
    /// </summary>
    /// <returns>A fresh configuration carrying the 21 default skills (7 groups × 3 skills).</returns>
    public static LearnSkillsByLevelPlugInConfiguration CreateDefault()
    {
        var configuration = new LearnSkillsByLevelPlugInConfiguration();
        // Seven groups: i = 0 gives skills 700, 701 and 702, and i = 6 gives 724, 725 and 726. The
        // fourth number of each group (703, 707, …) is never added.
        for (short i = 0; i < 7; i++)
        {
            // The cast is needed because the arithmetic produces an int.
            var firstSkillOfCombat = (short)(700 + (4 * i));
            configuration.Skills.Add(new SkillOfLevel(firstSkillOfCombat, 80));
            configuration.Skills.Add(new SkillOfLevel((short)(firstSkillOfCombat + 1), 150));
            configuration.Skills.Add(new SkillOfLevel((short)(firstSkillOfCombat + 2), 220));
        }

        return configuration;
    }

    /// <summary>
    /// The entries of the plug-in's configuration; one entry per skill to learn at a certain level.
    /// </summary>
    [MemberOfAggregate]
    [ScaffoldColumn(true)]
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.LearnSkillsByLevelPlugInConfiguration_Skills_Name))]
    public ICollection<SkillOfLevel> Skills { get; set; } = new List<SkillOfLevel>();

    /// <summary>
    /// A skill the players may learn from a certain level onwards.
    /// </summary>
    public class SkillOfLevel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SkillOfLevel"/> class.
        /// </summary>
        public SkillOfLevel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SkillOfLevel"/> class.
        /// </summary>
        /// <param name="skillNumber">The number of the skill.</param>
        /// <param name="minimumLevel">The level from which on the skill may be learned.</param>
        public SkillOfLevel(short skillNumber, int minimumLevel)
        {
            this.SkillNumber = skillNumber;
            this.MinimumLevel = minimumLevel;
        }

        /// <summary>
        /// The number of the skill to learn.
        /// </summary>
        [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.LearnSkillsByLevelPlugInConfiguration_SkillNumber_Name))]
        public short SkillNumber { get; set; }

        /// <summary>
        /// The level from which on the skill may be learned.
        /// </summary>
        [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.LearnSkillsByLevelPlugInConfiguration_MinimumLevel_Name))]
        public int MinimumLevel { get; set; }
    }
}

/// <summary>
/// Teaches the player the configured skills once they reach certain levels.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.LearnSkillsByLevelPlugIn_Name), Description = nameof(PlugInResources.LearnSkillsByLevelPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("C4E2A9B1-7D35-4F60-8A1C-5B93E07D2F16")]
public class LearnSkillsByLevelPlugIn : ICharacterLevelUpPlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<LearnSkillsByLevelPlugInConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <inheritdoc />
    public LearnSkillsByLevelPlugInConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public void CharacterLeveledUp(Player player)
    {
        // A missing account counts as not a bot.
        if (player.Account?.IsBot ?? false)
        {
            return;
        }

        // Offline players get the work queued on their own event queue instead of started here.
        // The queued call goes straight to LearnSkillsAsync, without the error-logging wrapper.
        if (player is OfflinePlayer offlinePlayer)
        {
            offlinePlayer.GetEventQueue().Enqueue(() => this.LearnSkillsAsync(player));
            return;
        }

        // Not awaited; errors are logged.
        _ = this.LearnSkillsSafelyAsync(player);
    }

    /// <inheritdoc />
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the step from character selection into the world counts. It catches up on every
        // entry at or below the current level, for example after entries were added to the
        // configuration.
        if (previousState != PlayerState.CharacterSelection || currentState != PlayerState.EnteredWorld)
        {
            return;
        }

        if (player.Account?.IsBot ?? false)
        {
            return;
        }

        await this.LearnSkillsAsync(player).ConfigureAwait(false);
    }

    /// <summary>
    /// Checks for all the learnable skills if they are not already learned and adds them to the player's skill list.
    /// </summary>
    /// <param name="player">The player to check the skill list of.</param>
    public async ValueTask LearnSkillsAsync(Player player)
    {
        var characterClass = player.SelectedCharacter?.CharacterClass;
        if (characterClass is null || player.SkillList is not { } skillList)
        {
            return;
        }

        // The default is created lazily and stored, so later calls reuse the same instance.
        var configuration = this.Configuration ?? (this.Configuration = LearnSkillsByLevelPlugInConfiguration.CreateDefault());
        var level = player.Level;
        // Every entry at or below the current level is checked, not just the new level. A jump
        // over several thresholds therefore teaches all of their skills at once.
        foreach (var entry in configuration.Skills.Where(e => e.MinimumLevel <= level))
        {
            // Known skills are skipped, so repeated level-ups and logins never add a skill twice.
            if (skillList.ContainsSkill((ushort)entry.SkillNumber))
            {
                continue;
            }

            var skill = player.GameContext.Configuration.Skills.FirstOrDefault(s => s.Number == entry.SkillNumber);
            if (skill is null || !skill.QualifiedCharacters.Contains(characterClass))
            {
                continue; // the skill is not known or not learnable by the character class. The configuration may contain other classes' skills.
            }

            await skillList.AddLearnedSkillAsync(skill).ConfigureAwait(false);
            await player.ShowLocalizedBlueMessageAsync("SkillLearned", skill.Name.GetTranslation(player.Culture)).ConfigureAwait(false);
            // SelectedCharacter is non-null here, because characterClass was read from it and
            // checked above.
            player.Logger.LogDebug("Character {Character} learned the skill {Skill} at level {Level}.", player.SelectedCharacter.Name, skill.Number, level);
        }
    }

    /// <inheritdoc />
    public object? CreateDefaultConfig()
        => LearnSkillsByLevelPlugInConfiguration.CreateDefault();

    private async Task LearnSkillsSafelyAsync(Player player)
    {
        try
        {
            await this.LearnSkillsAsync(player).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed. The caller never observes it.
            player.Logger.LogError(ex, "Failed to teach the skills of the level to {Player}.", player);
        }
    }
}
