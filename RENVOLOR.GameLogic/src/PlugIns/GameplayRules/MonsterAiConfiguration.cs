/*
 * Switches for monster chasing, leashing to the spawn area, healing on leash, and splitting
 * experience and drops by damage; MonsterAiPlugIn.For returns either this object or an all-off
 * copy.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class MonsterAiConfiguration
{
    public bool ChaseAttacker { get; set; } = true;

    public bool LeashToSpawnArea { get; set; } = true;

    [Range(0, 30)]
    public int LeashExtraRange { get; set; } = 2;

    public bool HealToFullOnLeash { get; set; } = true;

    public bool SplitExpByDamage { get; set; } = true;

    public bool DropToTopDamageDealer { get; set; } = true;
}
