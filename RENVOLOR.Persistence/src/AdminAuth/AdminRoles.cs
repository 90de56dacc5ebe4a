namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// The names of the built-in admin roles and how they include each other.
/// </summary>
public static class AdminRoles
{
    /// <summary>May read everything which is not restricted further.</summary>
    public const string Viewer = "Viewer";

    /// <summary>May run the live operations; includes <see cref="Viewer"/>.</summary>
    public const string Operator = "Operator";

    /// <summary>May do everything; includes all other roles.</summary>
    public const string Administrator = "Administrator";

    /// <summary>May grant cash shop coins.</summary>
    public const string CashShop = "CashShop";

    /// <summary>
    /// The id of the account which the panel provides before a host account exists. It never counts
    /// as the administrator which has to remain.
    /// </summary>
    public static readonly Guid BootstrapUserId = new("b0075e1f-0000-4000-8000-000000000001");

    private static readonly string[] AllRoles = [Administrator, Operator, Viewer, CashShop];

    /// <summary>
    /// Returns the role together with the roles it includes, with the built-in roles in their
    /// canonical spelling. An unknown role includes only itself.
    /// </summary>
    public static IEnumerable<string> GetEffectiveRoles(string role)
    {
        var canonical = AllRoles.FirstOrDefault(r => string.Equals(r, role.Trim(), StringComparison.OrdinalIgnoreCase));
        return canonical switch
        {
            Administrator => AllRoles,
            Operator => [Operator, Viewer],
            null => [role.Trim()],
            _ => [canonical],
        };
    }

    /// <summary>
    /// Determines whether a comma-separated role list grants <see cref="Administrator"/>.
    /// </summary>
    public static bool HasAdministrator(string? roles)
    {
        return (roles ?? string.Empty)
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .SelectMany(GetEffectiveRoles)
            .Contains(Administrator, StringComparer.Ordinal);
    }
}
