namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The SkillType values.
/// </summary>
public enum SkillType
{
    AreaSkillAttack,
    AreaSkillExplicit,
    Buff,
    Crescent,
    Debuff,
    GMSkill,
    Looped,
    Melee,
    SummonMonster,
}
