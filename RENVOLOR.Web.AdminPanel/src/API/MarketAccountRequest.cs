/*
 * Login name and password that identify the account for market requests.
 */
namespace RENVOLOR.Web.AdminPanel.API
{
    public sealed record MarketAccountRequest(
        string LoginName,
        string Password);
}
