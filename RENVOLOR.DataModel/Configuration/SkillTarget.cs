namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The SkillTarget values.
/// </summary>
public enum SkillTarget
{
    MonstersOnly,
    OtherParty,
    Self,
}
