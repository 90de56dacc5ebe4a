using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>One denormalized permission grant for a role.</summary>
public class AdminRoleGrant
{
    /// <summary>Role identifier.</summary>
    public Guid RoleId { get; set; }

    /// <summary>Stable permission identifier.</summary>
    public string PermissionId { get; set; } = string.Empty;

    /// <summary>Permission level for this role.</summary>
    public AdminPermissionLevel Level { get; set; }
}
