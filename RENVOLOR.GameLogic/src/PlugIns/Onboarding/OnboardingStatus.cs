using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// Names the state a character's onboarding is in.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<OnboardingStatus>))]
public enum OnboardingStatus
{
    /// <summary>
    /// JSON stores the names, so reordering keeps old text readable but renaming does not.
    /// </summary>
    NotEligible,
    Active,
    Done,
    Skipped
}
