using RENVOLOR.GameLogic.PlayerActions.Skills;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// The numbers of the skills which the configuration updates look up or add; each is the number
/// the game logic's skill plug-in of that skill is keyed by.
/// </summary>
public enum SkillNumber : short
{
    /// <summary>Spell of Protection.</summary>
    SpellOfProtection = SpellOfProtectionSkillPlugIn.SkillNumber,

    /// <summary>Spell of Restriction.</summary>
    SpellOfRestriction = SpellOfRestrictionSkillPlugIn.SkillNumber,

    /// <summary>Spell of Pursuit.</summary>
    SpellOfPursuit = SpellOfPursuitSkillPlugIn.SkillNumber,

    /// <summary>Shield-Burn of Season 9.</summary>
    ShieldBurnS9 = ShieldBurnSkillPlugIn.ShieldBurnSkillNumber,
}
