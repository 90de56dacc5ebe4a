using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>Maps an operator to a role.</summary>
public class AdminUserRole
{
    /// <summary>Operator identifier.</summary>
    public Guid UserId { get; set; }

    /// <summary>Role identifier.</summary>
    public Guid RoleId { get; set; }
}
