namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Request payload for safety PIN API.</summary>
public sealed record SafetyPinRequest(
    string LoginName,
    string Password,
    string OldPin,
    string NewPin,
    string? Address = null);
