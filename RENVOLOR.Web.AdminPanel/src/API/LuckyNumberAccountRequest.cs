/*
 * Login name and password that identify the account for lucky number requests.
 */
namespace RENVOLOR.Web.AdminPanel.API
{
    public sealed record LuckyNumberAccountRequest(
        string LoginName,
        string Password);
}
