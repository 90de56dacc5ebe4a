/*
 * Stores admin users and API keys through EF Core, and each method creates and disposes its own
 * AdminPanelContext, so no tracked entity outlives a call. Reads use AsNoTracking, while deletes
 * and the TOTP step update run as single SQL statements without loading entities.
 * EnsureStorageAsync on both repositories goes to AdminStorage.EnsureAsync, which creates the
 * tables when the admin user table is absent, runs the RBAC migration and reports database
 * failures as false. Callers such as the audit repository run that check before their other
 * operations.
 */
namespace RENVOLOR.Persistence.EntityFramework.AdminAuth;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Storage;
using RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// The admin users in the <c>admin</c> schema. Each call opens and disposes its own
/// <see cref="AdminPanelContext"/>.
/// </summary>
public sealed class AdminUserRepository : IAdminUserRepository
{
    /// <inheritdoc />
    public ValueTask<bool> EnsureStorageAsync(CancellationToken cancellationToken = default)
        => AdminStorage.EnsureAsync(cancellationToken);

    /// <inheritdoc />
    public async ValueTask<int> GetCountAsync(CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Counts every admin user row in the database.
        return await context.AdminUsers.CountAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IList<AdminUser>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Sorted by LoginName; results are untracked, so editing them changes nothing until passed
        // to UpdateAsync.
        return await context.AdminUsers.AsNoTracking().OrderBy(u => u.LoginName).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<AdminUser?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Returns null when no user has this id.
        return await context.AdminUsers.AsNoTracking().FirstOrDefaultAsync(u => u.Id == id, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<AdminUser?> GetByNormalizedLoginNameAsync(string normalizedLoginName, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Matches the stored normalized name exactly, so the caller must pass an already
        // normalized value.
        return await context.AdminUsers.AsNoTracking().FirstOrDefaultAsync(u => u.NormalizedLoginName == normalizedLoginName, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask AddAsync(AdminUser user, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // The new user is inserted by the save below, before the role migration runs on the same
        // context.
        context.AdminUsers.Add(user);
        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

        // The roles are read and written through the role assignments, which the user gets from its roles here.
        await AdminRbacMigration.SeedAndMigrateDataAsync(context, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask UpdateAsync(AdminUser user, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Update attaches the detached user and marks it modified, so the save writes the row from
        // the object as given.
        context.AdminUsers.Update(user);
        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<bool> TryAdvanceTotpStepAsync(Guid userId, long step, CancellationToken cancellationToken = default)
    {
        // One conditional update, so a step is accepted once even under concurrent sign-ins.
        await using var context = new AdminPanelContext();
        // Updates only when the stored step is lower, e.g. stored 100 and step 101 updates one
        // row; a second call with 101, a step of 99 or an unknown id updates none.
        var updated = await context.AdminUsers
            .Where(u => u.Id == userId && u.LastAcceptedTotpStep < step)
            .ExecuteUpdateAsync(s => s.SetProperty(u => u.LastAcceptedTotpStep, step), cancellationToken).ConfigureAwait(false);
        // Exactly one changed row means this call is the one that advanced the step.
        return updated == 1;
    }

    /// <inheritdoc />
    public async ValueTask DeleteAsync(AdminUser user, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Deletes by Id only; if no row matches, nothing happens and no error is raised.
        await context.AdminUsers.Where(u => u.Id == user.Id).ExecuteDeleteAsync(cancellationToken).ConfigureAwait(false);
    }
}

/// <summary>
/// The API keys in the <c>admin</c> schema. Each call opens and disposes its own
/// <see cref="AdminPanelContext"/>.
/// </summary>
public sealed class ApiKeyRepository : IApiKeyRepository
{
    /// <inheritdoc />
    public ValueTask<bool> EnsureStorageAsync(CancellationToken cancellationToken = default)
        => AdminStorage.EnsureAsync(cancellationToken);

    /// <inheritdoc />
    public async ValueTask<IList<ApiKey>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Sorted by Name and untracked.
        return await context.ApiKeys.AsNoTracking().OrderBy(k => k.Name).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<ApiKey?> GetEnabledByHashAsync(string keyHash, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // A disabled key is reported as null, the same as an unknown hash.
        return await context.ApiKeys.AsNoTracking().FirstOrDefaultAsync(k => k.KeyHash == keyHash && !k.IsDisabled, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask AddAsync(ApiKey apiKey, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        context.ApiKeys.Add(apiKey);
        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask UpdateAsync(ApiKey apiKey, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // As with users, the whole detached key is attached and saved as modified.
        context.ApiKeys.Update(apiKey);
        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask DeleteAsync(ApiKey apiKey, CancellationToken cancellationToken = default)
    {
        await using var context = new AdminPanelContext();
        // Deletes by Id only; a missing row is not an error.
        await context.ApiKeys.Where(k => k.Id == apiKey.Id).ExecuteDeleteAsync(cancellationToken).ConfigureAwait(false);
    }
}

/// <summary>
/// Creates the tables of the <see cref="AdminPanelContext"/> when the <c>admin</c> schema has none yet.
/// </summary>
internal static class AdminStorage
{
    /// <summary>
    /// Ensures the admin tables exist.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>Whether the storage is available.</returns>
    public static async ValueTask<bool> EnsureAsync(CancellationToken cancellationToken)
    {
        try
        {
            await using var context = new AdminPanelContext();
            // The interpolated values are sent as parameters, and the column is named Value
            // because EF Core reads a scalar query from a column of that name.
            var exists = await context.Database
                .SqlQuery<bool>($"SELECT EXISTS (SELECT 1 FROM information_schema.tables WHERE table_schema = {"admin"} AND table_name = {"AdminUser"}) AS \"Value\"")
                .SingleAsync(cancellationToken).ConfigureAwait(false);
            if (!exists)
            {
                // Creates every table in the context model, but only when admin.AdminUser is
                // absent; if that table exists, nothing is created even when others are missing.
                await context.GetService<IRelationalDatabaseCreator>().CreateTablesAsync(cancellationToken).ConfigureAwait(false);
            }

            // Runs on every call, after the tables exist, so the role data is ready before true is
            // returned.
            await AdminRbacMigration.EnsureReadyAndMigratedAsync(context, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (Exception ex) when (ex is DbException or InvalidOperationException or DbUpdateException)
        {
            // Only these database and operation errors become false; other exceptions, including
            // cancellation, still propagate to the caller.
            return false;
        }
    }
}
