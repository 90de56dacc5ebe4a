namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The SkillTargetRestriction values.
/// </summary>
public enum SkillTargetRestriction
{
    Instrument,
    PartyMemberPlayer,
    Player,
}
