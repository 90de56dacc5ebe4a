/*
 * Lists the mini game kinds; values count up from zero in declaration order.
 */
namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The MiniGameType values.
/// </summary>
public enum MiniGameType
{
    /// <summary>
    /// Value 0, so an unset MiniGameDefinition.Type reads as this member.
    /// </summary>
    BloodCastle,
    ChaosCastle,
    Crywolf,
    DevilSquare,
    DuelSystem,
    IllusionTemple,
    ImperialGuardian,
    Kanturu,
    NightmareOfTheKanturu,
}
