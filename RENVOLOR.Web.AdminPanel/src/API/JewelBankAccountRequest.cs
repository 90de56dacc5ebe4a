/*
 * Login name and password that identify the account for jewel bank requests.
 */
namespace RENVOLOR.Web.AdminPanel.API
{
    public sealed record JewelBankAccountRequest(
        string LoginName,
        string Password);
}
