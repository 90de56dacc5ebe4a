/*
 * Implements the player-data queries and writes on top of an Entity Framework Core DbContext,
 * mapping interface types onto the Model entities of this assembly. Most methods hold the
 * disposable returned by the base class's LockAsync for their whole body before touching the
 * context. Listing and reporting queries use AsNoTracking, while lookups that hand back entities
 * for later changes stay tracked so a following SaveChanges persists them.
 * SaveChangesWithAssetOperationAsync is the main write path: it applies jewel balance deltas,
 * pending deliveries and a feature-state upsert inside one serializable transaction, keyed by an
 * operation id so a repeated request is not applied twice.
 */
namespace RENVOLOR.Persistence.EntityFramework;

using Microsoft.EntityFrameworkCore;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;

/// <summary>
/// The context of the player data: accounts with their characters and items, letters, the cash
/// shop and jewel bank of an account, gens membership and the links to external accounts.
/// </summary>
internal class PlayerContext : EntityFrameworkContextBase, IPlayerContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerContext"/> class.
    /// </summary>
    /// <param name="context">The database context.</param>
    /// <param name="gameConfiguration">The game configuration the player data refers to.</param>
    public PlayerContext(DbContext context, GameConfiguration? gameConfiguration)
        : base(context, gameConfiguration)
    {
    }

    /// <summary>
    /// Shortcut queries over the account and character sets; every use starts a new query from the
    /// context, so filters added by one method never leak into another.
    /// </summary>
    private IQueryable<Model.Account> Accounts => this.Context.Set<Model.Account>();

    private IQueryable<Model.Character> Characters => this.Context.Set<Model.Character>();

    /// <inheritdoc />
    public async ValueTask<LetterBody> GetLetterBodyByHeaderIdAsync(Guid headerId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // A letter body is found through its header id; owned data is loaded only when a row
        // exists, otherwise the null result is returned as is.
        var body = await this.Context.Set<Model.LetterBody>().FirstOrDefaultAsync(b => b.HeaderId == headerId, cancellationToken).ConfigureAwait(false);
        if (body is not null)
        {
            await this.LoadOwnedAsync(body, cancellationToken).ConfigureAwait(false);
        }

        return body!;
    }

    /// <inheritdoc />
    public async ValueTask<bool> CanSaveLetterAsync(LetterHeader letterHeader, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // A letter may be saved only when some character carries exactly the receiver name; the
        // header's other fields play no part in the decision.
        return await this.Characters.AnyAsync(c => c.Name == letterHeader.ReceiverName, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<AccountState?> AuthenticateAsync(string loginName, string password, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Only the password hash and state are projected, untracked, so authentication never
        // materializes the full account with its characters.
        var account = await this.Accounts.AsNoTracking()
            .Where(a => a.LoginName == loginName)
            .Select(a => new { a.PasswordHash, a.State })
            .FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
        // An unknown login name and a wrong password both yield null, so the caller cannot tell
        // them apart; the state is returned only after the hash matches.
        return account is not null && VerifyPassword(password, account.PasswordHash) ? account.State : null;
    }

    /// <inheritdoc />
    public async ValueTask<Account> GetAccountByLoginNameAsync(string loginName, string password, CancellationToken cancellationToken = default)
    {
        // This overload takes no lock itself; the lock is held inside the overload it calls, and
        // the password check runs after that call has returned.
        var account = await this.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false);
        return account is not null && VerifyPassword(password, account.PasswordHash) ? account : null!;
    }

    /// <inheritdoc />
    public async ValueTask<Account> GetAccountByLoginNameAsync(string loginName, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // The account is filtered by exact login name and then loaded, tracked, with its owned
        // data by LoadAccountAsync.
        return await this.LoadAccountAsync(this.Accounts.Where(a => a.LoginName == loginName), cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IEnumerable<Account>> GetAccountsOrderedByLoginNameAsync(int skip, int count, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Ordering before Skip and Take keeps pages stable: skip 20 with count 10 returns the 21st
        // to 30th accounts by login name.
        return await this.Accounts.AsNoTracking().OrderBy(a => a.LoginName).Skip(skip).Take(count).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IEnumerable<Account>> SearchAccountsAsync(string searchTerm, int skip, int count, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // EF.Functions.ILike is the PostgreSQL case-insensitive LIKE; wrapping the term in percent
        // signs matches it anywhere in the login name.
        return await this.Accounts.AsNoTracking()
            .Where(a => EF.Functions.ILike(a.LoginName, "%" + searchTerm + "%"))
            .OrderBy(a => a.LoginName).Skip(skip).Take(count)
            .ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<(IReadOnlyList<Account> accounts, int total)> SearchAccountPageAsync(
        string? text, AccountState? state, int offset, int limit, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        var query = this.Accounts.AsNoTracking();
        // A null, empty or whitespace-only text adds no filter, so every account matches unless a
        // state is given.
        if (!string.IsNullOrWhiteSpace(text))
        {
            // The text may match either the login name or the e-mail address, both compared
            // case-insensitively.
            query = query.Where(a => EF.Functions.ILike(a.LoginName, "%" + text + "%") || EF.Functions.ILike(a.EMail, "%" + text + "%"));
        }

        if (state is { } accountState)
        {
            query = query.Where(a => a.State == accountState);
        }

        // The total is counted on the filtered query before paging, so it covers all matches: with
        // 57 matches, offset 50 and limit 10, seven accounts come back with total 57.
        var total = await query.CountAsync(cancellationToken).ConfigureAwait(false);
        var accounts = await query.OrderBy(a => a.LoginName).Skip(offset).Take(limit).ToListAsync(cancellationToken).ConfigureAwait(false);
        return (accounts, total);
    }

    /// <inheritdoc />
    public async ValueTask<AccountStatistics> GetAccountStatisticsAsync(DateTime registeredSince, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Four separate count queries; new accounts include those registered exactly at
        // registeredSince, and banned means state Banned only.
        var accountCount = await this.Accounts.CountAsync(cancellationToken).ConfigureAwait(false);
        var newAccountCount = await this.Accounts.CountAsync(a => a.RegistrationDate >= registeredSince, cancellationToken).ConfigureAwait(false);
        var bannedAccountCount = await this.Accounts.CountAsync(a => a.State == AccountState.Banned, cancellationToken).ConfigureAwait(false);
        var characterCount = await this.Characters.CountAsync(cancellationToken).ConfigureAwait(false);
        return new AccountStatistics(accountCount, newAccountCount, bannedAccountCount, characterCount);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<MiniGameRankingSummary>> GetMiniGameLeaderboardAsync(
        IReadOnlyCollection<Guid> miniGameIds, DateTime? since, int count, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Entries without a mini game id or a character id are dropped, and only the given mini
        // games count.
        var entries = this.Context.Set<Model.MiniGameRankingEntry>().AsNoTracking()
            .Where(e => e.MiniGameId != null && miniGameIds.Contains(e.MiniGameId.Value) && e.CharacterId != null);
        if (since is { } start)
        {
            // When since is set, the cut-off is inclusive; without it the whole history is ranked.
            entries = entries.Where(e => e.Timestamp >= start);
        }

        // Scores are summed as long so a large total cannot overflow an int sum. Ties on the total
        // fall back to the best single score, and only the top count characters are joined to
        // their names; an inner join drops groups whose character row no longer exists, so fewer
        // than count may return.
        var summaries = await entries
            .GroupBy(e => e.CharacterId!.Value)
            .Select(g => new { CharacterId = g.Key, TotalScore = g.Sum(e => (long)e.Score), BestScore = g.Max(e => e.Score), GameCount = g.Count() })
            .OrderByDescending(s => s.TotalScore).ThenByDescending(s => s.BestScore)
            .Take(count)
            .Join(this.Characters, s => s.CharacterId, c => c.Id, (s, c) => new MiniGameRankingSummary(s.CharacterId, c.Name, c.CharacterClassId, s.TotalScore, s.BestScore, s.GameCount))
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        // The join does not carry the database ordering into the result, so the rows are sorted
        // again in memory by the same keys; for totals of 300 each, best scores 150 and 120 put
        // the 150 first.
        return summaries.OrderByDescending(s => s.TotalScore).ThenByDescending(s => s.BestScore).ToList();
    }

    /// <inheritdoc />
    public async ValueTask<Account> GetAccountByCharacterNameAsync(string characterName, CancellationToken cancellationToken = default)
    {
        // The account id is fetched first, and that call takes and releases the lock itself before
        // this method takes it for loading.
        var accountId = await this.GetAccountIdByCharacterNameAsync(characterName, cancellationToken).ConfigureAwait(false);
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        return accountId is { } id
            ? await this.LoadAccountAsync(this.Accounts.Where(a => a.Id == id), cancellationToken).ConfigureAwait(false)
            : null!;
    }

    /// <inheritdoc />
    public async ValueTask<Guid?> GetAccountIdByCharacterNameAsync(string characterName, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // AccountId is a shadow property read through EF.Property; the result is null both when no
        // character has the name and when the character has no account.
        return await this.Characters.AsNoTracking()
            .Where(c => c.Name == characterName)
            .Select(c => EF.Property<Guid?>(c, "AccountId"))
            .FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<CastleSiegePendingReward>> GetPendingCastleSiegeRewardsAsync(Guid characterId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Rewards come back tracked, so changes made to them are saved by a later SaveChanges on
        // this context.
        return await this.Context.Set<Model.CastleSiegePendingReward>().Where(r => r.CharacterId == characterId).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<CashShopStorageItem>> GetCashShopStorageItemsAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Storage items are returned tracked, oldest first by the time they were added.
        return await this.Context.Set<Model.CashShopStorageItem>().Where(i => i.AccountId == accountId).OrderBy(i => i.AddedAt).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<CashShopCoinGrant>> GetPendingCashShopCoinGrantsAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // A grant counts as pending while AppliedAt is null; pending grants are tracked and
        // ordered oldest first so they are applied in creation order.
        return await this.Context.Set<Model.CashShopCoinGrant>().Where(g => g.AccountId == accountId && g.AppliedAt == null).OrderBy(g => g.CreatedAt).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<CashShopCoinGrant>> GetLatestCashShopCoinGrantsAsync(Guid accountId, int maximumCount, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Newest grants first, untracked, at most maximumCount of them.
        return await this.Context.Set<Model.CashShopCoinGrant>().AsNoTracking().Where(g => g.AccountId == accountId).OrderByDescending(g => g.CreatedAt).Take(maximumCount).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<CashShopCoinGrant>> GetCashShopCoinHistoryAsync(Guid accountId, int offset, int maximumCount, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Same ordering as the latest grants, with offset paging for a history view.
        return await this.Context.Set<Model.CashShopCoinGrant>().AsNoTracking().Where(g => g.AccountId == accountId).OrderByDescending(g => g.CreatedAt).Skip(offset).Take(maximumCount).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyDictionary<string, int>> GetJewelBankBalancesAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // One row per jewel key is expected for an account, since ToDictionaryAsync throws on a
        // repeated key; jewels without a row are absent from the result rather than zero.
        return await this.Context.Set<Model.JewelBankBalance>().AsNoTracking().Where(b => b.AccountId == accountId).ToDictionaryAsync(b => b.JewelKey, b => b.Count, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<AssetOperation> GetAssetOperationAsync(Guid operationId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Returns the tracked operation, or null when no operation has this id.
        return (await this.Context.Set<Model.AssetOperation>().FirstOrDefaultAsync(o => o.Id == operationId, cancellationToken).ConfigureAwait(false))!;
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<AssetOperation>> GetPendingAssetOperationsAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // An operation is pending while its PendingCount is above zero; results are tracked and
        // oldest first.
        return await this.Context.Set<Model.AssetOperation>().Where(o => o.AccountId == accountId && o.PendingCount > 0).OrderBy(o => o.CreatedAt).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<AssetOperationSummary>> GetRecentAssetOperationsAsync(
        int maximumCount, IReadOnlyCollection<string>? kinds = null, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        var operations = this.Context.Set<Model.AssetOperation>().AsNoTracking();
        // A null or empty kinds collection leaves the query unfiltered.
        if (kinds is { Count: > 0 })
        {
            operations = operations.Where(o => kinds.Contains(o.Kind));
        }

        // The newest maximumCount operations are taken first and then left-joined to accounts
        // through GroupJoin and DefaultIfEmpty, so operations whose account is gone still appear
        // with an empty login name; null detail and pending key also become empty strings.
        return await operations.OrderByDescending(o => o.CreatedAt).Take(maximumCount)
            .GroupJoin(this.Accounts, o => o.AccountId, a => a.Id, (o, a) => new { o, a })
            .SelectMany(x => x.a.DefaultIfEmpty(), (x, a) => new AssetOperationSummary(
                x.o.Id, x.o.AccountId, a == null ? string.Empty : a.LoginName, x.o.Kind, x.o.Detail ?? string.Empty,
                x.o.PendingKey ?? string.Empty, x.o.PendingCount, x.o.Source, x.o.CreatedAt))
            .ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<AssetCommitStatus> SaveChangesWithAssetOperationAsync(AssetOperationRequest request, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // The serializable transaction covers the duplicate check, the balance reads and the
        // writes, so two requests for the same account are serialized by the database. Returning
        // early disposes the transaction uncommitted, which rolls it back.
        await using var transaction = await this.Context.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable, cancellationToken).ConfigureAwait(false);
        // Idempotency check: the operation id is looked up untracked before anything is changed.
        var existing = await this.Context.Set<Model.AssetOperation>().AsNoTracking()
            .FirstOrDefaultAsync(o => o.Id == request.OperationId, cancellationToken).ConfigureAwait(false);
        if (existing is not null)
        {
            // The same operation again is already done; another one under its id is a conflict.
            return existing.PayloadHash == request.PayloadHash && existing.AccountId == request.AccountId
                ? AssetCommitStatus.AlreadyCommitted
                : AssetCommitStatus.Conflict;
        }

        var balances = this.Context.Set<Model.JewelBankBalance>();
        foreach (var delta in request.JewelDeltas)
        {
            // Each delta reads the balance row for its account and jewel key; a missing row is
            // created and added, so later deltas for the same key in this request find the tracked
            // row.
            var balance = await balances.FirstOrDefaultAsync(b => b.AccountId == request.AccountId && b.JewelKey == delta.JewelKey, cancellationToken).ConfigureAwait(false);
            if (balance is null)
            {
                balance = new Model.JewelBankBalance { AccountId = request.AccountId, JewelKey = delta.JewelKey };
                balances.Add(balance);
            }

            var newCount = balance.Count + delta.Delta;
            // The new count must stay between zero and the delta's capacity, both inclusive: a
            // count of 5 with delta -7 gives -2, and 95 plus 10 against capacity 100 gives 105,
            // both Refused.
            if (newCount < 0 || newCount > delta.Capacity)
            {
                return AssetCommitStatus.Refused;
            }

            balance.Count = newCount;
        }

        // Delivering from an earlier operation lowers its PendingCount: pending 3 and delivered 2
        // leaves 1, while delivered 5 is Refused, as is an unknown operation id.
        if (request.DeliveredOperationId is { } deliveredId)
        {
            var delivered = await this.Context.Set<Model.AssetOperation>().FirstOrDefaultAsync(o => o.Id == deliveredId, cancellationToken).ConfigureAwait(false);
            if (delivered is null || delivered.PendingCount < request.DeliveredCount)
            {
                return AssetCommitStatus.Refused;
            }

            delivered.PendingCount -= request.DeliveredCount;
        }

        // Recording the operation under the request's id is what makes a retry of the same request
        // return AlreadyCommitted at the idempotency check.
        this.Context.Add(new Model.AssetOperation
        {
            Id = request.OperationId,
            AccountId = request.AccountId,
            Kind = request.Kind,
            PayloadHash = request.PayloadHash,
            Source = request.Source,
            Detail = request.Detail,
            PendingKey = request.PendingKey,
            PendingCount = request.PendingCount,
            CreatedAt = DateTime.UtcNow,
        });

        if (request.FeatureState is { } featureState)
        {
            // ExecuteSqlAsync turns the interpolated values into database parameters and runs the
            // statement at once on the open transaction. An existing (feature, scope_id) row is
            // overwritten and its version raised by one, and the payload is cast to jsonb.
            await this.Context.Database.ExecuteSqlAsync(
                $"""
                 INSERT INTO renvolor.player_feature_state (feature, scope_id, payload_json, updated_at_utc, expires_at_utc)
                 VALUES ({featureState.Feature}, {featureState.ScopeId}, CAST({featureState.PayloadJson} AS jsonb), {featureState.UpdatedAtUtc}, {featureState.ExpiresAtUtc})
                 ON CONFLICT (feature, scope_id) DO UPDATE SET payload_json = EXCLUDED.payload_json, updated_at_utc = EXCLUDED.updated_at_utc,
                     expires_at_utc = EXCLUDED.expires_at_utc, version = renvolor.player_feature_state.version + 1
                 """,
                cancellationToken).ConfigureAwait(false);
        }

        // Changes stay tracked until the commit is confirmed, see AcceptChangesOfCommittedOperation.
        await this.Context.SaveChangesAsync(false, cancellationToken).ConfigureAwait(false);
        // The entity changes and the feature-state upsert become visible together only when this
        // commit succeeds.
        await transaction.CommitAsync(cancellationToken).ConfigureAwait(false);
        // Tracked entities are marked unchanged only after the commit; if SaveChanges or the
        // commit throws, they keep their Added or Modified state.
        this.Context.ChangeTracker.AcceptAllChanges();
        return AssetCommitStatus.Committed;
    }

    /// <inheritdoc />
    public void AcceptChangesOfCommittedOperation() => this.Context.ChangeTracker.AcceptAllChanges();

    /// <inheritdoc />
    public async ValueTask<CashShopCoinGrant?> GetCashShopCoinGrantByReferenceAsync(string reference, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // The grant is looked up by its external reference and returned tracked, or null if none
        // has it.
        return await this.Context.Set<Model.CashShopCoinGrant>().FirstOrDefaultAsync(g => g.Reference == reference, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<Guid?> GetAccountIdByLoginNameAsync(string loginName, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Login names are matched case-insensitively, and ordering by the inequality puts an
        // exact-case match first because false sorts before true: with accounts alice and Alice, a
        // search for alice returns the id of alice.
        return await this.Accounts.Where(a => a.LoginName.ToLower() == loginName.ToLower()).OrderBy(a => a.LoginName != loginName).Select(a => (Guid?)a.Id).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<CharacterStatus?> GetCharacterStatusAsync(string characterName, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // The cast to a nullable status makes a missing character return null instead of the
        // enum's default value.
        return await this.Characters.Where(c => c.Name == characterName).Select(c => (CharacterStatus?)c.CharacterStatus).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<DateTime?> GetAccountChatBanUntilAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Null here means either no chat ban or no account with this id.
        return await this.Accounts.Where(a => a.Id == accountId).Select(a => a.ChatBanUntil).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<GuildChatBinding>> GetGuildChatBindingsAsync(Guid guildId, Guid allianceMasterGuildId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Bindings of the guild and of its alliance master guild are returned together; when the
        // guild is its own master, both conditions match the same rows.
        return await this.Context.Set<Model.GuildChatBinding>().AsNoTracking()
            .Where(b => b.GuildId == guildId || b.GuildId == allianceMasterGuildId)
            .ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<(Guid accountId, string loginName, string provider)?> TryLinkAccountAsync(string provider, string codeHash, DateTime nowUtc, string externalUserId, string externalUserName, CancellationToken cancellationToken)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // The code must match provider and hash and expire strictly after nowUtc; an expired or
        // unknown code yields null and changes nothing.
        var link = await this.Context.Set<Model.AccountExternalLink>()
            .FirstOrDefaultAsync(l => l.Provider == provider && l.CodeHash == codeHash && l.CodeExpiresAt > nowUtc, cancellationToken).ConfigureAwait(false);
        if (link is null)
        {
            return null;
        }

        var loginName = await this.Accounts.Where(a => a.Id == link.AccountId).Select(a => a.LoginName).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
        // A link whose account has no login name row is left untouched and reported as failed.
        if (loginName is null)
        {
            return null;
        }

        link.ExternalUserId = externalUserId;
        link.ExternalUserName = externalUserName;
        link.LinkedAt = nowUtc;
        // Clearing the hash and expiry makes the code usable once, since a later call with the
        // same hash finds no link.
        link.CodeHash = null;
        link.CodeExpiresAt = null;
        // The link was loaded tracked, so this save writes the new external user data and the
        // cleared code.
        await this.Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        return (link.AccountId, loginName, provider);
    }

    /// <inheritdoc />
    public async ValueTask<AccountExternalLink?> GetAccountExternalLinkAsync(Guid accountId, string provider, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Looks up the tracked link of one account for one provider; null when the account has
        // none.
        return await this.Context.Set<Model.AccountExternalLink>().FirstOrDefaultAsync(l => l.AccountId == accountId && l.Provider == provider, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<AccountExternalLink?> GetAccountExternalLinkByUserAsync(string provider, string externalUserId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Finds the link through the provider's user id, for example to see whether that external
        // user is already bound to an account.
        return await this.Context.Set<Model.AccountExternalLink>().FirstOrDefaultAsync(l => l.Provider == provider && l.ExternalUserId == externalUserId, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<AccountExternalLink?> GetAccountExternalLinkByCodeAsync(string provider, string codeHash, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Unlike TryLinkAccountAsync, this lookup ignores the code's expiry time.
        return await this.Context.Set<Model.AccountExternalLink>().FirstOrDefaultAsync(l => l.Provider == provider && l.CodeHash == codeHash, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyDictionary<string, Guid>> GetAccountIdsByCharacterNamesAsync(IReadOnlyCollection<string> characterNames, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Characters without an account are excluded in the query, so the forced Value in the
        // projection never sees null.
        var rows = await this.Characters.AsNoTracking()
            .Where(c => characterNames.Contains(c.Name) && EF.Property<Guid?>(c, "AccountId") != null)
            .Select(c => new { c.Name, AccountId = EF.Property<Guid?>(c, "AccountId")!.Value })
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        // DistinctBy keeps the first row per name, so a repeated name cannot make ToDictionary
        // throw; names that were not found are simply missing from the result.
        return rows.DistinctBy(r => r.Name).ToDictionary(r => r.Name, r => r.AccountId);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<AccountExternalLink>> GetAccountExternalLinksAsync(string provider, IReadOnlyCollection<Guid> accountIds, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Contains on the id collection becomes an IN list in the query; results are untracked.
        return await this.Context.Set<Model.AccountExternalLink>().AsNoTracking().Where(l => l.Provider == provider && accountIds.Contains(l.AccountId)).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<AccountExternalLink>> GetAccountExternalLinksAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Every link of one account across all providers, untracked.
        return await this.Context.Set<Model.AccountExternalLink>().AsNoTracking().Where(l => l.AccountId == accountId).ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<GensMember?> GetGensMemberAsync(Guid characterId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // The gens membership of a character is returned tracked, or null when the character has
        // none.
        return await this.Context.Set<Model.GensMember>().FirstOrDefaultAsync(m => m.CharacterId == characterId, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<GensAbuse?> GetGensAbuseAsync(Guid killerId, Guid victimId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Killer and victim form a directed pair; the same two characters in the other roles match
        // a different row.
        return await this.Context.Set<Model.GensAbuse>().FirstOrDefaultAsync(a => a.KillerId == killerId && a.VictimId == victimId, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<CharacterSummary>> GetCharacterRankingAsync(Guid levelAttributeId, Guid masterLevelAttributeId, Guid resetsAttributeId, int count, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Summaries of all characters are built in memory and then ranked: resets, then level,
        // then master level, all descending, with an ordinal name tie-break, so two characters at
        // 10 resets and level 400 are ordered by name.
        var summaries = await this.SummariesAsync(this.Characters, levelAttributeId, masterLevelAttributeId, resetsAttributeId, cancellationToken).ConfigureAwait(false);
        return summaries.OrderByDescending(s => s.Resets).ThenByDescending(s => s.Level).ThenByDescending(s => s.MasterLevel).ThenBy(s => s.Name, StringComparer.Ordinal)
            .Take(count).ToList();
    }

    /// <inheritdoc />
    public async ValueTask<CharacterSummary?> GetCharacterSummaryAsync(string characterName, Guid levelAttributeId, Guid masterLevelAttributeId, Guid resetsAttributeId, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // The same summary projection restricted to one name; null when no character has it.
        return (await this.SummariesAsync(this.Characters.Where(c => c.Name == characterName), levelAttributeId, masterLevelAttributeId, resetsAttributeId, cancellationToken).ConfigureAwait(false))
            .FirstOrDefault();
    }

    /// <inheritdoc />
    public async ValueTask<int> GetLetterCountAsync(string receiverName, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        // Counts every letter header addressed to the receiver name.
        return await this.Context.Set<Model.LetterHeader>().CountAsync(h => h.ReceiverName == receiverName, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Checks a plain password against a stored BCrypt hash.
    /// </summary>
    private static bool VerifyPassword(string password, string passwordHash)
    {
        try
        {
            return BCrypt.Net.BCrypt.Verify(password, passwordHash);
        }
        catch (BCrypt.Net.SaltParseException)
        {
            // A stored hash whose salt cannot be parsed counts as a mismatch instead of failing
            // the login call; other exceptions still propagate.
            return false;
        }
    }

    /// <summary>
    /// Callers take the lock before calling; the first matching account is returned tracked, with
    /// owned data loaded when it exists.
    /// </summary>
    private async ValueTask<Model.Account> LoadAccountAsync(IQueryable<Model.Account> query, CancellationToken cancellationToken)
    {
        var account = await query.FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
        if (account is not null)
        {
            await this.LoadOwnedAsync(account, cancellationToken).ConfigureAwait(false);
        }

        return account!;
    }

    private async Task<List<CharacterSummary>> SummariesAsync(IQueryable<Model.Character> characters, Guid levelAttributeId, Guid masterLevelAttributeId, Guid resetsAttributeId, CancellationToken cancellationToken)
    {
        // The three ids become an IN list so only the needed attribute rows are loaded for each
        // character.
        var attributeIds = new[] { levelAttributeId, masterLevelAttributeId, resetsAttributeId };
        // The class name stays null when the character has no class, and the attribute list holds
        // only the three requested definitions.
        var rows = await characters.AsNoTracking()
            .Select(c => new
            {
                c.Name,
                ClassName = c.RawCharacterClass == null ? default(LocalizedString?) : c.RawCharacterClass.Name,
                Attributes = c.RawAttributes.Where(a => a.DefinitionId != null && attributeIds.Contains(a.DefinitionId.Value))
                    .Select(a => new KeyValuePair<Guid, float>(a.DefinitionId!.Value, a.Value)).ToList(),
            })
            .ToListAsync(cancellationToken).ConfigureAwait(false);

        // A missing attribute yields the default pair and thus 0, and the float is truncated
        // toward zero, so 399.7 becomes 399; if a definition appears twice, the first value is
        // used.
        static int ValueOf(List<KeyValuePair<Guid, float>> attributes, Guid id) => (int)attributes.FirstOrDefault(a => a.Key == id).Value;
        return rows.Select(r => new CharacterSummary(
            r.Name,
            r.ClassName?.ToString() ?? string.Empty,
            ValueOf(r.Attributes, levelAttributeId),
            ValueOf(r.Attributes, masterLevelAttributeId),
            ValueOf(r.Attributes, resetsAttributeId))).ToList();
    }
}
