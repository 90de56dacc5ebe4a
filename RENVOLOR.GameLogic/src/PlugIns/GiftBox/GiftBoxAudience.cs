/*
 * Picks the recipients of a gift box from an account snapshot, optionally narrowed to pasted
 * logins and to accounts that are online or were recently active. Every input is checked first,
 * and any bad value refuses the whole selection with an exception rather than returning a partial
 * list. The result is sorted by account id and capped at 10,000 recipients.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

public static class GiftBoxAudience
{
    public static IReadOnlyList<GiftBoxRecipient> Resolve(IEnumerable<GiftBoxRecipient> accounts,
        string? pastedLogins, int? activeDays, DateTime nowUtc)
    {
        ArgumentNullException.ThrowIfNull(accounts);
        // nowUtc must be UTC so the cutoff below compares like with like against the snapshot's
        // UTC timestamps; activeDays, when given, must lie from 1 to 3650.
        if (nowUtc.Kind != DateTimeKind.Utc || activeDays is < 1 or > 3650 ||
            pastedLogins is { Length: > 200_000 })
            throw new ArgumentException("The gift box audience selection is invalid.");

        // The source is enumerated only once here; the checks and filters below reuse the array.
        var known = accounts.ToArray();
        // Ids and logins must each be unique, and logins compare ordinally, so case variants count
        // as different logins.
        if (known.Any(account => account.AccountId == Guid.Empty ||
                string.IsNullOrWhiteSpace(account.Login) || account.LastActiveUtc is { Kind: not DateTimeKind.Utc }) ||
            known.Select(account => account.AccountId).Distinct().Count() != known.Length ||
            known.Select(account => account.Login).Distinct(StringComparer.Ordinal).Count() != known.Length)
            throw new ArgumentException("The gift box account snapshot is invalid.", nameof(accounts));

        IEnumerable<GiftBoxRecipient> selected = known;
        if (pastedLogins is not null)
        {
            var requested = pastedLogins
                .Split([',', ';', '\r', '\n', '\t', ' '],
                    StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
                .ToHashSet(StringComparer.Ordinal);
            var available = known.Select(account => account.Login).ToHashSet(StringComparer.Ordinal);
            // One unknown login refuses everything, and input made only of separators leaves the
            // set empty and is refused too; repeated logins collapse in the set.
            if (requested.Count == 0 || requested.Any(login => !available.Contains(login)))
                throw new ArgumentException(
                    "Supply exact existing account logins; the whole selection was refused.",
                    nameof(pastedLogins));
            selected = selected.Where(account => requested.Contains(account.Login));
        }

        if (activeDays is int days)
        {
            var cutoff = nowUtc.AddDays(-days);
            // Online accounts always pass; the others need last activity in the range from cutoff
            // to now, e.g. 7 days before noon on the 10th gives a cutoff of noon on the 3rd, and a
            // timestamp after nowUtc is excluded.
            selected = selected.Where(account => account.Online ||
                (account.LastActiveUtc is { } last && last >= cutoff && last <= nowUtc));
        }

        // Ordering by id gives the same order for the same input.
        var result = selected.OrderBy(account => account.AccountId).ToArray();
        if (result.Length > 10_000)
            throw new ArgumentException("The reviewed audience exceeds one atomic send.",
                nameof(accounts));
        return result;
    }
}
