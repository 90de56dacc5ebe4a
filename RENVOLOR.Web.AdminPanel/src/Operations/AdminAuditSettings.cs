/*
 * Holds one init-only flag, IsDemo, which defaults to false.
 */
namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class AdminAuditSettings
{
    public bool IsDemo { get; init; }
}
