/*
 * Holds the monster numbers used by the invasion code as ushort constants in an internal static
 * class, so they are visible only inside this assembly.
 */
namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The numbers of the invading monsters.
/// </summary>
internal static class InvasionMonsters
{
    /// <summary>
    /// The values are not in numeric order (53 comes after 54), so check a new number against the
    /// whole list; the compiler lets two names share one value.
    /// </summary>
    public const ushort GoldenBudgeDragon = 43;
    public const ushort GoldenSoldier = 54;
    public const ushort GoldenTitan = 53;
    public const ushort GoldenGoblin = 78;
    public const ushort GoldenDragon = 79;
    public const ushort GoldenLizardKing = 80;
    public const ushort GoldenVepar = 81;
    public const ushort GoldenTantallos = 82;
    public const ushort GoldenWheel = 83;
    public const ushort RedDragon = 44;
    public const ushort WhiteWizard = 135;
    public const ushort DestructiveOgreSoldier = 136;
    public const ushort DestructiveOgreArcher = 137;
    public const ushort StrangeRabbit = 418;
    public const ushort HideousRabbit = 420;
    public const ushort CursedGoblin = 466;
    public const ushort Snowman = 467;
    public const ushort CursedSanta = 476;
    public const ushort TransformedSnowman = 477;
    public const ushort GameMaster = 378;
}
