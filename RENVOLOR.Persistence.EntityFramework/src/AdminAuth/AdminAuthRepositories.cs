/*
 * Stores admin audit entries and registers the admin persistence services. Every audit operation
 * first asks the admin user repository to prepare storage, and throws InvalidOperationException
 * before touching the database if that returns false. Each call opens and disposes its own
 * AdminPanelContext, so no tracked entities are shared between calls. Writes go through AddAsync
 * and later CompleteAsync on the same id, while GetAsync and ReadAsync read without tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging.Abstractions;

namespace RENVOLOR.Persistence.EntityFramework.AdminAuth;

public sealed class AdminAuditRepository : IAdminAuditRepository
{
    private readonly IAdminUserRepository _users;
    public AdminAuditRepository(IAdminUserRepository users) => _users = users;
    public async ValueTask AddAsync(AdminAuditEntry entry, CancellationToken cancellationToken = default)
    {
        await EnsureStorageAsync(cancellationToken).ConfigureAwait(false);
        await using var context = new AdminPanelContext(); context.AdminAuditEntries.Add(entry);
        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
    }
    public async ValueTask CompleteAsync(Guid id, string outcome, string resultJson, CancellationToken cancellationToken = default)
    {
        await EnsureStorageAsync(cancellationToken).ConfigureAwait(false);
        await using var context = new AdminPanelContext();
        // SingleAsync throws unless exactly one entry has this id, so completing an entry that was
        // never added fails instead of silently doing nothing.
        var e = await context.AdminAuditEntries.SingleAsync(e => e.Id == id, cancellationToken).ConfigureAwait(false);
        // CompletedAt is stamped in UTC at the moment of completion; the caller supplies only the
        // outcome and result.
        e.Outcome = outcome; e.ResultJson = resultJson; e.CompletedAt = DateTime.UtcNow;
        await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
    }
    /// <summary>
    /// Returns null when no entry has this id; AsNoTracking means changes to the returned entry are
    /// not saved.
    /// </summary>
    public async ValueTask<AdminAuditEntry?> GetAsync(Guid id, CancellationToken cancellationToken = default)
    { await EnsureStorageAsync(cancellationToken).ConfigureAwait(false); await using var context = new AdminPanelContext(); return await context.AdminAuditEntries.AsNoTracking().SingleOrDefaultAsync(e => e.Id == id, cancellationToken).ConfigureAwait(false); }
    public async ValueTask<(IReadOnlyList<AdminAuditEntry> Items, int Total)> ReadAsync(int offset, int limit, CancellationToken cancellationToken = default)
    {
        // offset must be 0 or more and limit from 1 to 100; any other value raises the same
        // exception before storage is checked.
        if (offset < 0 || limit < 1 || limit > 100) throw new ArgumentOutOfRangeException(nameof(limit));
        await EnsureStorageAsync(cancellationToken).ConfigureAwait(false); await using var context = new AdminPanelContext();
        var query = context.AdminAuditEntries.AsNoTracking();
        // Total counts every entry, not just the page, so callers can work out how many pages
        // exist.
        var total = await query.CountAsync(cancellationToken).ConfigureAwait(false);
        // Newest StartedAt comes first, and Id breaks ties so entries with equal start times keep
        // one order across pages. With offset 20 and limit 10 the page holds the 21st to 30th
        // entries in that order.
        var page = await query.OrderByDescending(e => e.StartedAt).ThenByDescending(e => e.Id).Skip(offset).Take(limit).ToListAsync(cancellationToken).ConfigureAwait(false);
        return (page, total);
    }
    private async ValueTask EnsureStorageAsync(CancellationToken cancellationToken)
    { if (!await _users.EnsureStorageAsync(cancellationToken).ConfigureAwait(false)) throw new InvalidOperationException("Audit storage is unavailable; no action was executed."); }
}

public static class AdminAuthServiceCollectionExtensions
{
    public static IServiceCollection AddAdminUserRepository(this IServiceCollection services)
    {
        // TryAddSingleton keeps any registration made earlier, so an implementation registered
        // before this call stays in place.
        services.TryAddSingleton<IAdminUserRepository, AdminUserRepository>();
        services.TryAddSingleton<IApiKeyRepository, ApiKeyRepository>();
        services.TryAddSingleton<IAdminRbacService, AdminRbacService>();
        // Plain AddSingleton appends even when a registration exists, and resolving a single
        // IAdminAuditRepository returns the last one added.
        services.AddSingleton<IAdminAuditRepository, AdminAuditRepository>();
        return services;
    }
}
