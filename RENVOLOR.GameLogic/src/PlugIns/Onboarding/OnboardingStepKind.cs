using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// Names what a guided onboarding step waits for.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<OnboardingStepKind>))]
public enum OnboardingStepKind
{
    /// <summary>
    /// JSON holds the member names, so a step stored as text fails to read once it is renamed.
    /// </summary>
    TalkToNpc,
    EnterMap,
    WalkTo,
    KillMonsters,
    UseItem,
    UseSkill,
    LearnSkill,
    ReachLevel,
    JoinParty,
    AddStatPoints,
    OpenCashShop,
    OpenMissions
}
