using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence;

/// <summary>
/// Besides the abstract members, two batch reads and the letter count have default bodies built on
/// the single-item lookups; implementations may override them with real batch queries.
/// </summary>
public interface IPlayerContext : IContext, IDisposable
{
    ValueTask<LetterBody> GetLetterBodyByHeaderIdAsync(Guid headerId, CancellationToken cancellationToken = default);
    ValueTask<bool> CanSaveLetterAsync(LetterHeader letterHeader, CancellationToken cancellationToken = default);

    ValueTask<AccountState?> AuthenticateAsync(string loginName, string password, CancellationToken cancellationToken = default);
    ValueTask<Account> GetAccountByLoginNameAsync(string loginName, string password, CancellationToken cancellationToken = default);
    /// <summary>
    /// ReadEligibleAccountKeysAsync treats a null result from this overload as an unknown login
    /// name, despite the non-nullable return type.
    /// </summary>
    ValueTask<Account> GetAccountByLoginNameAsync(string loginName, CancellationToken cancellationToken = default);
    ValueTask<IEnumerable<Account>> GetAccountsOrderedByLoginNameAsync(int skip, int count, CancellationToken cancellationToken = default);
    ValueTask<IEnumerable<Account>> SearchAccountsAsync(string searchTerm, int skip, int count, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Pages accounts for the administration table.
    ///     <paramref name="text"/> is a filter applied to the accounts;
    ///     <paramref name="state"/> optionally restricts the page to one
    ///     <see cref="AccountState"/>. The total count in <c>total</c> is the
    ///     number of accounts matching both filters.
    /// </summary>
    ValueTask<(IReadOnlyList<Account> accounts, int total)> SearchAccountPageAsync(
        string? text, AccountState? state, int offset, int limit, CancellationToken cancellationToken = default);
    /// <summary>
    ///     Computes the aggregate account statistics of the <see cref="AccountStatistics"/> snapshot.
    /// </summary>
    ValueTask<AccountStatistics> GetAccountStatisticsAsync(DateTime registeredSince, CancellationToken cancellationToken = default);
    /// <summary>
    ///     Aggregates the mini-game scoreboard: every character's total and
    ///     best score across the given games, filtered to scores achieved at
    ///     or after <paramref name="since"/> (<c>null</c> = all time), limited
    ///     to the top <paramref name="count"/>.
    /// </summary>
    ValueTask<IReadOnlyList<MiniGameRankingSummary>> GetMiniGameLeaderboardAsync(
        IReadOnlyCollection<Guid> miniGameIds, DateTime? since, int count,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// ReadRankingOwnersAsync treats a null result here as a character without an owning account.
    /// </summary>
    ValueTask<Account> GetAccountByCharacterNameAsync(string characterName, CancellationToken cancellationToken = default);
    /// <summary>
    ///     Resolves the ID of the account that owns a character.
    /// </summary>
    ValueTask<Guid?> GetAccountIdByCharacterNameAsync(string characterName, CancellationToken cancellationToken = default);

    ValueTask<IReadOnlyList<CastleSiegePendingReward>> GetPendingCastleSiegeRewardsAsync(Guid characterId, CancellationToken cancellationToken = default);

    /// <summary>Deferred cash-shop item deliveries for the account.</summary>
    ValueTask<IReadOnlyList<CashShopStorageItem>> GetCashShopStorageItemsAsync(Guid accountId, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<CashShopCoinGrant>> GetPendingCashShopCoinGrantsAsync(Guid accountId, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<CashShopCoinGrant>> GetLatestCashShopCoinGrantsAsync(Guid accountId, int maximumCount, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<CashShopCoinGrant>> GetCashShopCoinHistoryAsync(Guid accountId, int offset, int maximumCount, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Current balance of every vault jewel asset of the account, keyed by jewel key.
    /// </summary>
    ValueTask<IReadOnlyDictionary<string, int>> GetJewelBankBalancesAsync(Guid accountId, CancellationToken cancellationToken = default);

    // --- Atomic external-asset operations ---
    ValueTask<AssetOperation> GetAssetOperationAsync(Guid operationId, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<AssetOperation>> GetPendingAssetOperationsAsync(Guid accountId, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<AssetOperationSummary>> GetRecentAssetOperationsAsync(
        int maximumCount, IReadOnlyCollection<string>? kinds = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Saves pending changes together with an asset operation in one
    ///     transaction and reports the outcome of the commit.
    ///     Callers keep dirty data tracked until a confirmed commit
    ///     (<see cref="AcceptChangesOfCommittedOperation"/>).
    /// </summary>
    ValueTask<AssetCommitStatus> SaveChangesWithAssetOperationAsync(AssetOperationRequest request, CancellationToken cancellationToken = default);
    /// <summary>Called once a commit whose <c>SaveChanges</c> reported an error has been confirmed.</summary>
    void AcceptChangesOfCommittedOperation();

    ValueTask<CashShopCoinGrant?> GetCashShopCoinGrantByReferenceAsync(string reference, CancellationToken cancellationToken = default);

    ValueTask<Guid?> GetAccountIdByLoginNameAsync(string loginName, CancellationToken cancellationToken = default);
    ValueTask<CharacterStatus?> GetCharacterStatusAsync(string characterName, CancellationToken cancellationToken = default);
    ValueTask<DateTime?> GetAccountChatBanUntilAsync(Guid accountId, CancellationToken cancellationToken = default);
    /// <summary>
    ///     The chat bindings of the characters of the given guild and its alliance.
    /// </summary>
    ValueTask<IReadOnlyList<GuildChatBinding>> GetGuildChatBindingsAsync(
        Guid guildId, Guid allianceMasterGuildId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike the neighbouring members, the token has no default value, so every caller must pass
    /// one.
    /// </summary>
    ValueTask<(Guid accountId, string loginName, string provider)?> TryLinkAccountAsync(string provider, string codeHash, DateTime nowUtc, string externalUserId, string externalUserName, CancellationToken cancellationToken);
    ValueTask<AccountExternalLink?> GetAccountExternalLinkAsync(Guid accountId, string provider, CancellationToken cancellationToken = default);
    ValueTask<AccountExternalLink?> GetAccountExternalLinkByUserAsync(string provider, string externalUserId, CancellationToken cancellationToken = default);
    ValueTask<AccountExternalLink?> GetAccountExternalLinkByCodeAsync(string provider, string codeHash, CancellationToken cancellationToken = default);
    /// <summary>
    ///     Resolves character names to the IDs of their owning accounts – the
    ///     batch shape of <see cref="GetAccountIdByCharacterNameAsync"/>, one
    ///     read for all names. Only names that exist in the database map;
    ///     callers treat missing names as unknown.
    /// </summary>
    ValueTask<IReadOnlyDictionary<string, Guid>> GetAccountIdsByCharacterNamesAsync(
        IReadOnlyCollection<string> characterNames, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<AccountExternalLink>> GetAccountExternalLinksAsync(
        string provider, IReadOnlyCollection<Guid> accountIds, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<AccountExternalLink>> GetAccountExternalLinksAsync(Guid accountId, CancellationToken cancellationToken = default);
    /// <summary>
    ///     Returns the names of those accounts that are usable for a mail –
    ///     the batch shape of <see cref="GetAccountByLoginNameAsync(string, CancellationToken)"/>
    ///     with the mail eligibility applied (not a bot, not a template, and
    ///     not banned or deleted). Accounts missing from the database are
    ///     simply not in the set; callers treat that as unknown.
    /// </summary>
    async ValueTask<IReadOnlySet<string>> ReadEligibleAccountKeysAsync(
        IEnumerable<string> loginNames, CancellationToken cancellationToken = default)
    {
        // Case-insensitive, so callers can probe the result with any casing; each entry keeps the
        // spelling of its first occurrence in the input.
        HashSet<string> eligible = new(StringComparer.OrdinalIgnoreCase);
        // Duplicates are removed before the cap, so at most 100 distinct names are checked; with
        // 150 distinct names the last 50 are never looked up and come back as unknown.
        foreach (string loginName in loginNames.Distinct(StringComparer.OrdinalIgnoreCase).Take(100))
        {
            // One awaited lookup per name, run one after another, so 100 names mean 100 sequential
            // reads.
            Account? account = await GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false);
            // Mail eligibility means a real, non-template account that is neither banned nor
            // deleted; any other state passes.
            if (account is not null && !account.IsBot && !account.IsTemplate &&
                account.State is not AccountState.Banned and not AccountState.Deleted)
                eligible.Add(loginName);
        }
        // Empty input yields an empty set.
        return eligible;
    }
    /// <summary>
    ///     Resolves character names to their owning account's login name and
    ///     state, in the order of <paramref name="characterNames"/>.
    ///     Bot and template accounts are excluded.
    ///     Names without an owning account are simply not returned.
    /// </summary>
    async ValueTask<IReadOnlyList<(string characterName, string loginName, AccountState state)>> ReadRankingOwnersAsync(
        IEnumerable<string> characterNames, CancellationToken cancellationToken = default)
    {
        List<(string characterName, string loginName, AccountState state)> results = new();
        // Same cap of 100 distinct names; the order follows first occurrence, and a name repeated
        // in other casing keeps its first spelling.
        foreach (string characterName in characterNames.Distinct(StringComparer.OrdinalIgnoreCase).Take(100))
        {
            // A null account means the character name is unknown; it is skipped rather than
            // reported.
            Account? account = await GetAccountByCharacterNameAsync(characterName, cancellationToken)
                .ConfigureAwait(false);
            // Unlike mail eligibility, banned and deleted owners stay in the list, with their
            // state returned for the caller to judge.
            if (account is not null && !account.IsBot && !account.IsTemplate)
                results.Add((characterName, account.LoginName, account.State));
        }
        return results;
    }
    ValueTask<GensMember?> GetGensMemberAsync(Guid characterId, CancellationToken cancellationToken = default);
    ValueTask<GensAbuse?> GetGensAbuseAsync(Guid killerId, Guid victimId, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<CharacterSummary>> GetCharacterRankingAsync(Guid levelAttributeId, Guid masterLevelAttributeId, Guid resetsAttributeId, int count, CancellationToken cancellationToken = default);
    ValueTask<CharacterSummary?> GetCharacterSummaryAsync(string characterName, Guid levelAttributeId, Guid masterLevelAttributeId, Guid resetsAttributeId, CancellationToken cancellationToken = default);
    /// <summary>
    ///     Number of stored letters addressed to the receiver name.
    ///     Implementations that can count at the database level should
    ///     override this; the default returns 0.
    /// </summary>
    ValueTask<int> GetLetterCountAsync(string receiverName, CancellationToken cancellationToken = default) => ValueTask.FromResult(0);
}
