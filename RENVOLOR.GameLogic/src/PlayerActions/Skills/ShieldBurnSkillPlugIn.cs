namespace RENVOLOR.GameLogic.PlayerActions.Skills
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    using RENVOLOR.GameLogic.Views.World;
    using RENVOLOR.PlugIns;

    using Properties;
    using PlugIns.SeasonNineSystems;

    /// <summary>
    /// Shield-Burn: a targeted spell against another player.
    /// After mana and AG are consumed, a configured percentage of the victim's
    /// shield (SD) is burned. It only works while the season nine skills are
    /// enabled and the season nine systems plugin is active.
    /// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.ShieldBurnSkillPlugIn_Name), Description = nameof(PlugInResources.ShieldBurnSkillPlugIn_Description), ResourceType = typeof(PlugInResources))]
    [Guid("5E8F3A21-7C64-4B0D-9A52-E1C7B3D90621")]
    public class ShieldBurnSkillPlugIn : TargetedSkillPluginBase
    {
        /// <summary>Number of the Shield-Burn skill.</summary>
        public const short ShieldBurnSkillNumber = 621;

        public override short Key => ShieldBurnSkillNumber;
        public override async ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId)
        {
            SeasonNineSystemsPlugIn seasonNineSystems = SeasonNineSystemsPlugIn.Get(player.GameContext);
            // The configuration is used only when the plugin exists and is active; otherwise it
            // stays null, and the check below ends the skill.
            SeasonNineSystemsConfiguration configuration = seasonNineSystems is not null && seasonNineSystems.IsActive() ? seasonNineSystems.Configuration : null;
            if (configuration is not { SeasonNineSkillsEnabled: true })
            {
                return;
            }

            // Only another player can be the victim. Self-targeting and an incapacitated caster
            // end the skill before any checks or costs.
            if (target is not Player victim
                || ReferenceEquals(victim, player)
                || AttackActionValidator.IsIncapacitated(player))
            {
                return;
            }

            var skillEntry = player.SkillList?.GetSkill(skillId);
            // The allowed distance is two more than the skill range, so a range of 4 accepts a
            // victim 6 away.
            if (skillEntry is not { Skill: { } skill }
                || player.IsAtSafezone()
                || !victim.IsActive()
                || !player.IsInRange(victim.Position, skill.Range + 2)
                || !victim.CheckSkillTargetRestrictions(player))
            {
                return;
            }

            if (!await AttackActionValidator.CanAttackAsync(player, skill).ConfigureAwait(false))
            {
                return;
            }

            // Consume mana and AG before the shield is burned.
            if (!await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false))
            {
                return;
            }

            // Whether anything was burned becomes the success flag of the animation shown to
            // observers.
            int burned = await victim.BurnShieldAsync(player, configuration.ShieldBurnSdPercent).ConfigureAwait(false);

            await player.ForEachWorldObserverAsync<IShowSkillAnimationPlugIn>(
                p => p.ShowSkillAnimationAsync(player, victim, skill, burned > 0),
                true).ConfigureAwait(false);
        }
    }
}
