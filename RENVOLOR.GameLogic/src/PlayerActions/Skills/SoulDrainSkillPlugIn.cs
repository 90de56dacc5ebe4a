namespace RENVOLOR.GameLogic.PlayerActions.Skills
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    using RENVOLOR.DataModel.Entities;
    using RENVOLOR.GameLogic.Attributes;
    using RENVOLOR.GameLogic.PlugIns;
    using RENVOLOR.Pathfinding;
    using RENVOLOR.PlugIns;

    using Properties;

    /// <summary>
    /// Soul Drain area skill: a part of the damage dealt to each hit target is
    /// drained into the attacker's mana.
    /// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.SoulDrainSkillPlugIn_Name), Description = nameof(PlugInResources.SoulDrainSkillPlugIn_Description), ResourceType = typeof(PlugInResources))]
    [Guid("3F1A9C62-8E47-4B05-9D13-C2E6A84B7F21")]
    public class SoulDrainSkillPlugIn : IAreaSkillPlugIn
    {
        /// <summary>
        /// The part of the total damage which is drained into the attacker's mana.
        /// </summary>
        internal const float DrainedPartOfDamage = 0.12f;

        /// <inheritdoc />
        public short Key => 723;

        /// <inheritdoc />
        public ValueTask AfterTargetGotAttackedAsync(IAttacker attacker, IAttackable target, SkillEntry? skillEntry, Point targetAreaCenter, HitInfo? hitInfo)
        {
            // Nothing is drained for non-player attackers, a missing hit or zero damage.
            if (attacker is not Player attackerPlayer
                || attackerPlayer.Attributes is not { } attackerAttributes
                || hitInfo is not { TotalDamage: > 0 } detail)
            {
                return ValueTask.CompletedTask;
            }

            // 12 % of the total damage.
            float payout = detail.TotalDamage * DrainedPartOfDamage;

            // Mana cap: the mana actually taken from the victim, booked at
            // the attacker (only for player victims — mobs have no mana).
            if (target is Player victimPlayer && victimPlayer.Attributes is { } victimAttributes)
            {
                // A victim with 25 mana yields only 25, and one with 0 yields nothing. Non-player
                // targets lose nothing and grant the full payout.
                payout = System.Math.Min(payout, victimAttributes[Stats.CurrentMana]);
                victimAttributes[Stats.CurrentMana] -= payout;
            }

            // The attacker is capped at maximum mana, and the excess is lost. For example, 980 of
            // 1000 plus 60 gives 1000.
            attackerAttributes[Stats.CurrentMana] = System.Math.Min(
                attackerAttributes[Stats.MaximumMana],
                attackerAttributes[Stats.CurrentMana] + payout);

            return ValueTask.CompletedTask;
        }
    }
}
