using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A hit on an attackable object.
/// </summary>
/// <param name="HealthDamage">The damage to the health.</param>
/// <param name="ShieldDamage">The damage to the shield.</param>
/// <param name="SkillEntry">The skill of the hit, if any.</param>
public readonly record struct HitInfo(int HealthDamage, int ShieldDamage, SkillEntry? SkillEntry)
{
    /// <summary>
    /// Gets the total damage of the hit.
    /// </summary>
    public int TotalDamage => this.HealthDamage + this.ShieldDamage;
}
