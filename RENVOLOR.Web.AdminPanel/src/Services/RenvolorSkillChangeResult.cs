using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Outcome of an attempted skill level update.</summary>
/// <param name="Status">High-level success/failure category.</param>
/// <param name="Online"><c>true</c> when the character is currently on a game server; <c>false</c> for offline characters.</param>
/// <param name="Detail">Optional human-readable explanation shown to the admin.</param>
public record RenvolorSkillChangeResult(RenvolorSkillChangeStatus Status, bool Online, string? Detail = null);
