/*
 * Immutable record carrying a login and password; new email, code and language default to null.
 */
namespace RENVOLOR.Web.AdminPanel.API;

public sealed record WebsiteEmailRequest(
    string LoginName,
    string Password,
    string? NewEmail = null,
    string? Code = null,
    string? Language = null);
