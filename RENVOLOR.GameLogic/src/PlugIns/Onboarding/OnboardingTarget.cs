namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// Where the client should point the objective chat arrow: the current
/// milestone's destination, or the NPC to speak to.
/// </summary>
public sealed record OnboardingTarget(
    int Map,
    int X,
    int Y,
    string Name);
