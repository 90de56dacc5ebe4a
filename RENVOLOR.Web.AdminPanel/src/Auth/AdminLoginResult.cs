using System.Security.Claims;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Result of an admin sign-in attempt.
/// Ticket and Claims are null when not provided.
/// </summary>
public record AdminLoginResult(
    AdminLoginStatus Status,
    string? Ticket = null,
    IReadOnlyList<Claim>? Claims = null);
