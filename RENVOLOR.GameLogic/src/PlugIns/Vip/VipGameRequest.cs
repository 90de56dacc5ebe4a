/*
 * Carries one VIP request from the client and checks its shape before anything acts on it.
 */
namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    public sealed record VipGameRequest(
        string Action,
        System.Guid? OperationId = null,
        int LevelId = 0,
        int Days = 0,
        string? OfferToken = null)
    {
        /// <summary>
        /// State and daily requests need no other fields. Purchase needs a non-empty id, a positive
        /// level and day count, and a 64-character hex token.
        /// </summary>
        public bool IsValid => Action is "state" or "daily" || this is
        {
            Action: "purchase",
            OperationId: { } id,
            LevelId: > 0,
            Days: > 0,
            OfferToken: { Length: 64 } token
        } && id != System.Guid.Empty && token.All(char.IsAsciiHexDigit);
    }
}
