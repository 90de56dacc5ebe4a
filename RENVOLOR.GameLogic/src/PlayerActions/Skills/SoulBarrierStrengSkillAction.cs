/*
 * Handles a targeted buff skill in a fixed order: the cast is checked against safezone, mini game,
 * target and range rules, then mana and other costs are consumed, the skill entry's power-ups are
 * built on first use, and the effect is applied to the target and shown to all observers. The
 * subclass with key 404 runs the same path, and its mana toll is scaled by the level of the
 * player's skill 403 entry when the player has one.
 */
namespace RENVOLOR.GameLogic.PlayerActions.Skills
{
    using AttributeSystem;

    using DataModel.Configuration;
    using DataModel.Entities;

    using GameLogic.Attributes;
    using GameLogic.Views.World;

    using RENVOLOR.PlugIns;

    using PlugIns;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using Properties;
    /// <summary>
    /// Soul Barrier plugin.
    /// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.SoulBarrierStrengSkillAction_Name), Description = nameof(PlugInResources.SoulBarrierStrengSkillAction_Description), ResourceType = typeof(PlugInResources))]
    [Guid("05fdea2a-ac92-4b2c-8305-001e97ec26a8")]
    public class SoulBarrierStrengSkillAction : TargetedSkillPluginBase
    {
        /// <summary>
        /// The soul barrier strong skil id.
        /// </summary>
        private const ushort SoulBarrierStrengSkilId = 403;

        /// <inheritdoc />
        public override short Key => 403;

        /// <inheritdoc />
        public override async ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId)
        {
            var skillEntry = player.SkillList.GetSkill(skillId);
            var skill = skillEntry?.Skill;

            if (skill is not null)
            {
                var miniGame = player.CurrentMiniGame;
                var inMiniGame = miniGame is not null;
                var skillType = skill.SkillType;
                var miniGameSkillType = skillType is SkillType.Crescent or SkillType.Looped;

                // The safezone blocks the cast unless the player is in a mini game and the skill
                // is crescent or looped; both conditions must hold.
                if (player.IsAtSafezone() && (!inMiniGame || !miniGameSkillType))
                {
                    return;
                }

                if (inMiniGame && !miniGame.IsSkillAllowed(skill, player, target))
                {
                    return;
                }

                if (!target.IsActive() || !target.CheckSkillTargetRestrictions(player, skill))
                {
                    return;
                }

                // The range check allows two extra units beyond the skill range.
                if (!player.IsInRange(target.Position, skill.Range + 2))
                {
                    // When the target is out of range and not walking, the player's view is sent
                    // an instant move of the target, so it gets the target's current position.
                    if (target is not ISupportWalk { IsWalking: true })
                    {
                        await player.InvokeViewPlugInAsync<IObjectMovedPlugIn>(p => p.ObjectMovedAsync(target, MoveType.Instant)).ConfigureAwait(false);
                    }

                    return;
                }

                // Costs are consumed only after every check has passed, so a rejected cast costs
                // nothing.
                if (!(await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false)))
                {
                    return;
                }

                // Power-ups are built once per skill entry, and later casts reuse them.
                if (skillEntry.PowerUps == null)
                {
                    // If the power up definitions are not initialized, initialize them now.
                    player.CreateMagicEffectPowerUp(skillEntry);
                    // Example: with a level 20 entry for skill 403, the toll is 0.02 times maximum
                    // mana, so 20 per hit at 1000 maximum mana.
                    var p = skillId == SoulBarrierStrengSkilId ? skillEntry : player.SkillList.GetSkill(SoulBarrierStrengSkilId) ?? skillEntry;
                    skillEntry.PowerUps = [
                        .. skillEntry.PowerUps,
                        new(Stats.SoulBarrierManaTollPerHit, new AttributeRelationshipElement(
                            [player.Attributes.GetOrCreateAttribute(Stats.MaximumMana)],
                            new ConstantElement(p.Level * 0.001f),
                            InputOperator.Multiply)),
                    ];

                    // Player-versus-player uses the same power ups.
                    skillEntry.PowerUpsPvp = skillEntry.PowerUps;
                }

                // The effect goes to the target, not the caster.
                await target.ApplyMagicEffectAsync(player, skillEntry).ConfigureAwait(false);

                await player.ForEachWorldObserverAsync<IShowSkillAnimationPlugIn>(p => p.ShowSkillAnimationAsync(player, target, skill, true), true).ConfigureAwait(false);
            }
        }
    }
}
