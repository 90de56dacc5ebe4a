using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>A persisted operator role definition.</summary>
public class AdminRbacRole
{
    /// <summary>Unique role identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Unique role name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Human-readable role description.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Whether the role is provisioned by the product and cannot be renamed or deleted.</summary>
    public bool IsBuiltIn { get; set; }

    /// <summary>Creation timestamp in UTC.</summary>
    public DateTime CreatedAt { get; set; }
}
