namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Request payload identifying the account whose first top-up milestone the
/// website should approve and credit.
/// </summary>
public sealed record TopUpMilestoneAccountRequest(
    string LoginName,
    string Password);
