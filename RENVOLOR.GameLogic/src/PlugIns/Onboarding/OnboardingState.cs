/*
 * Plain data records for onboarding: a character's progress through the guide, the result of one
 * advance (steps just completed and whether the guide ended), an event record for the board, and
 * an account record naming the character tied to the starter kit.
 */
namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>Per-character onboarding state.</summary>
public sealed class OnboardingCharacterState
{
    public string? Account { get; set; }
    public string? Name { get; set; }
    public OnboardingStatus Status { get; set; }
    public DateTime FirstSeenUtc { get; set; }
    public DateTime? EndedUtc { get; set; }
    public string? StepId { get; set; }
    public int Value { get; set; }
    public int? Baseline { get; set; }
    public List<string> Completed { get; set; } = [];
    public bool CreatedHere { get; set; }
    public List<string> SkippedSteps { get; set; } = [];
    public bool KitReserved { get; set; }
    public bool KitGiven { get; set; }
    public bool KitShown { get; set; }
}

public sealed record OnboardingAdvance(IReadOnlyList<OnboardingStep> Completed, bool Finished)
{
    /// <summary>
    /// This is a single shared instance with an empty list and Finished false, so its Any is false.
    /// </summary>
    public static OnboardingAdvance None { get; } = new([], false);
    /// <summary>
    /// This is true if at least one step completed or the guide finished. An advance with no
    /// completed steps but Finished set still counts.
    /// </summary>
    public bool Any => Completed.Count > 0 || Finished;
}

public sealed record OnboardingBoardEvent(string Type, string? Result = null, IReadOnlyList<string>? Ids = null, int Count = 0, int Coins = 0);

public sealed class OnboardingAccountState
{
    public string? KitCharacter { get; set; }
}
