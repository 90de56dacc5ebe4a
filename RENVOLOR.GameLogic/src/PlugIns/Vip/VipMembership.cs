/*
 * Records which VIP level a login holds and its UTC validity window.
 */
namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    public sealed record VipMembership(string LoginName, int LevelId, DateTime FromUtc, DateTime UntilUtc);
}
