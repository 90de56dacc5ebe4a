namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// The policy names the pages name in their <c>[Authorize]</c> attributes.
/// </summary>
public static class AccessPolicies
{
    /// <summary>Any operator who may read.</summary>
    public const string Viewer = "RENVOLOR.Viewer";

    /// <summary>Operators who may run the live operations.</summary>
    public const string Operator = "RENVOLOR.Operator";

    /// <summary>Administrators.</summary>
    public const string Administrator = "RENVOLOR.Administrator";

    /// <summary>Operators who may grant cash shop coins.</summary>
    public const string CashShop = "RENVOLOR.CashShop";
}
