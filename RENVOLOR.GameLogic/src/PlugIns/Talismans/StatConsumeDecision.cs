namespace RENVOLOR.GameLogic.PlugIns.Talismans;

/// <summary>Outcome of evaluating a stat consumable use (before mutating the player).</summary>
public readonly record struct StatConsumeDecision(
    bool IsConfiguredConsumable,
    bool Allowed,
    string? DenialReason,
    int PointsGranted,
    int CapForCharacter,
    string TargetBucket,
    string DisplayNameEn,
    string DisplayNameVi)
{
    /// <summary>
    /// Equal to CapForCharacter, the cap for this use: the override or the global cap, at least 1.
    /// </summary>
    public int EffectiveCap => CapForCharacter;
}
