/*
 * Credentials plus the identifier of the listing a market action targets.
 */
namespace RENVOLOR.Web.AdminPanel.API
{
    public sealed record MarketActionRequest(
        string LoginName,
        string Password,
        string ListingId);
}
