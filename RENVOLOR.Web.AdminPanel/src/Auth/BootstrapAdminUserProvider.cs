using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Provides the administrator configured under "AdminPanel:Auth:BootstrapUser". It is stored
/// under <see cref="AdminRoles.BootstrapUserId"/> once, at startup, when the panel has no user yet,
/// and is never counted as the administrator which has to remain.
/// </summary>
public class BootstrapAdminUserProvider
{
    private readonly IOptions<AdminPanelAuthOptions> _options;
    private readonly IAdminUserRepository _users;
    private readonly IPasswordHasher<AdminUser> _passwordHasher;
    private readonly ILookupNormalizer _normalizer;
    private readonly ILogger<BootstrapAdminUserProvider> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="BootstrapAdminUserProvider"/> class.
    /// </summary>
    public BootstrapAdminUserProvider(IOptions<AdminPanelAuthOptions> options, IAdminUserRepository users,
        IPasswordHasher<AdminUser> passwordHasher, ILookupNormalizer normalizer, ILogger<BootstrapAdminUserProvider> logger)
    {
        _options = options;
        _users = users;
        _passwordHasher = passwordHasher;
        _normalizer = normalizer;
        _logger = logger;
    }

    /// <summary>
    /// The stored bootstrap administrator, once <see cref="InitializeAsync"/> found or created it.
    /// </summary>
    public AdminUser? User { get; private set; }

    /// <summary>True, if the account is the bootstrap administrator.</summary>
    public static bool IsBootstrapUser(AdminUser user) => user.Id == AdminRoles.BootstrapUserId;

    /// <summary>
    /// Loads the bootstrap administrator, or creates it when one is configured and no user exists.
    /// </summary>
    public async ValueTask<AdminUser?> InitializeAsync(CancellationToken cancellationToken = default)
    {
        var configured = _options.Value.BootstrapUser;
        if (configured is null || string.IsNullOrWhiteSpace(configured.LoginName) || string.IsNullOrEmpty(configured.Password))
        {
            return null;
        }

        if (!await _users.EnsureStorageAsync(cancellationToken).ConfigureAwait(false))
        {
            _logger.LogWarning("The bootstrap admin user can't be created: the user storage is not available.");
            return null;
        }

        var existing = await _users.GetByIdAsync(AdminRoles.BootstrapUserId, cancellationToken).ConfigureAwait(false);
        if (existing is not null)
        {
            return User = existing;
        }

        if (await _users.GetCountAsync(cancellationToken).ConfigureAwait(false) > 0)
        {
            return null;
        }

        var user = new AdminUser
        {
            Id = AdminRoles.BootstrapUserId,
            LoginName = configured.LoginName.Trim(),
            NormalizedLoginName = _normalizer.NormalizeName(configured.LoginName.Trim()),
            Email = configured.Email,
            Roles = AdminRoles.Administrator,
            SecurityStamp = Guid.NewGuid().ToString("N"),
        };
        user.PasswordHash = _passwordHasher.HashPassword(user, configured.Password);
        await _users.AddAsync(user, cancellationToken).ConfigureAwait(false);
        _logger.LogInformation("The bootstrap admin user '{LoginName}' was created.", user.LoginName);
        return User = user;
    }
}
