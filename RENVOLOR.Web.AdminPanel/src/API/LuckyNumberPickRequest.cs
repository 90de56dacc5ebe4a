/*
 * Credentials plus the chosen number for a lucky number pick.
 */
namespace RENVOLOR.Web.AdminPanel.API
{
    public sealed record LuckyNumberPickRequest(
        string LoginName,
        string Password,
        int Number);
}
