using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>Maps an operator API key to a role.</summary>
public class AdminKeyRole
{
    /// <summary>API key identifier.</summary>
    public Guid KeyId { get; set; }

    /// <summary>Role identifier.</summary>
    public Guid RoleId { get; set; }
}
