namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>The names of the panel's authorization policies.</summary>
internal static class AdminPolicies
{
    /// <summary>
    /// These strings are the policy names themselves; renaming one changes which policy its users
    /// refer to.
    /// </summary>
    internal const string McpAccess = "RENVOLOR.McpAccess";
    internal const string Viewer = "RENVOLOR.Viewer";
    internal const string Operator = "RENVOLOR.Operator";
    internal const string Administrator = "RENVOLOR.Administrator";
    internal const string CashShop = "RENVOLOR.CashShop";
    /// <summary>
    /// These two use the Admin prefix, not RENVOLOR.
    /// </summary>
    internal const string AuthenticatedOperator = "Admin.AuthenticatedOperator";
    internal const string AuthenticatedCashShop = "Admin.AuthenticatedCashShop";
    internal const string ApiKeyViewer = "RENVOLOR.ApiKeyViewer";
}
