using RENVOLOR.DataModel.Configuration;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.BufferNpc
{
    /// <summary>Outcome of a Buffer NPC eligibility check.</summary>
    /// <param name="Allowed">True when the buffs may be granted.</param>
    /// <param name="Reason">Why the request was denied (<c>None</c> when allowed).</param>
    /// <param name="Effects">Magic effects to apply.</param>
    /// <param name="DurationOverrideSeconds">Duration applied to each effect; 0 uses each effect's default.</param>
    /// <param name="ZenCost">Zen fee for the buffs.</param>
    public sealed record BufferNpcDecision(
        bool Allowed,
        BufferNpcDenialReason Reason,
        IReadOnlyList<MagicEffectDefinition> Effects,
        int DurationOverrideSeconds,
        int ZenCost);
}
