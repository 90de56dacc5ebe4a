/*
 * Holds an account's login name and password for gift code requests.
 */
namespace RENVOLOR.Web.AdminPanel.API;

public sealed record GiftCodeAccountRequest(string LoginName, string Password);
