namespace RENVOLOR.DataModel.Configuration.Quests;

/// <summary>
/// The QuestRewardType values.
/// </summary>
public enum QuestRewardType
{
    None,
    Attribute,
    Experience,
    GrantSkill,
    Item,
    Skill,
    Zen,
}
