using System;

namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// Credential an external tool uses to drive the admin stack. Only a hash of the
/// raw key is stored.
/// </summary>
public class ApiKey
{
    public Guid Id { get; set; }

    /// <summary>
    /// ToString returns this value.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Hash of the raw key.</summary>
    public string KeyHash { get; set; } = string.Empty;

    /// <summary>Leading characters of the raw key, so keys can be told apart.</summary>
    public string KeyPrefix { get; set; } = string.Empty;

    /// <summary>Comma-separated <see cref="AdminRoles"/>.</summary>
    public string Roles { get; set; } = AdminRoles.Viewer;

    /// <summary>Comma-separated tool group keys this key is restricted to.</summary>
    public string AllowedToolGroups { get; set; } = string.Empty;

    public bool IsDisabled { get; set; }

    /// <summary>
    /// Set in UTC when the object is constructed. Any value assigned later replaces it.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    public override string ToString() => Name;
}
