namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// An operator account of the admin panel. Only hashes of the password and recovery codes are stored.
/// </summary>
public class AdminUser
{
    public Guid Id { get; set; }

    /// <summary>The login name as entered.</summary>
    public string LoginName { get; set; } = string.Empty;

    /// <summary>The case-insensitive key of <see cref="LoginName"/>, which is unique.</summary>
    public string NormalizedLoginName { get; set; } = string.Empty;

    public string? Email { get; set; }

    public string PasswordHash { get; set; } = string.Empty;

    /// <summary>Changes whenever the credentials or roles change, which ends existing sign-ins.</summary>
    public string SecurityStamp { get; set; } = string.Empty;

    /// <summary>Comma-separated <see cref="AdminRoles"/>.</summary>
    public string Roles { get; set; } = AdminRoles.Viewer;

    public bool IsTwoFactorEnabled { get; set; }

    /// <summary>The authenticator key, protected by the data protection of the panel.</summary>
    public string? ProtectedAuthenticatorKey { get; set; }

    /// <summary>The hashes of the unused recovery codes.</summary>
    public string? RecoveryCodeHashes { get; set; }

    /// <summary>The last TOTP time step which was accepted; a step is accepted only once.</summary>
    public long LastAcceptedTotpStep { get; set; }

    public int AccessFailedCount { get; set; }

    public DateTimeOffset? LockoutEnd { get; set; }

    public bool IsDisabled { get; set; }

    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    public DateTime? LastLoginAt { get; set; }

    /// <inheritdoc />
    public override string ToString() => this.LoginName;
}
