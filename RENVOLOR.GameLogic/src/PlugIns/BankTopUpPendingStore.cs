using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// The pending bank top-ups, kept in section <c>bankTopUps</c> of the
    /// shared state file. A row is matched by the ticket the player holds and
    /// carries a fresh code; of a ticket only its hash is stored.
    /// </summary>
    public sealed class BankTopUpPendingStore
    {
        /// <summary>The lifetime of an open top-up.</summary>
        public static readonly TimeSpan Lifetime = TimeSpan.FromHours(24);

        /// <summary>Open top-ups per account (game login).</summary>
        public const int OpenPerAccount = 3;

        /// <summary>Open top-ups in all.</summary>
        public const int OpenInAll = 1000;

        /// <summary>
        /// Rows live under this key in the shared state file; renaming it leaves existing rows
        /// unread.
        /// </summary>
        const string SectionKey = "bankTopUps";

        /// <summary>The code alphabet without I, O, 0 and 1.</summary>
        const string CodeAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

        /// <summary>The done rows kept before the oldest are trimmed.</summary>
        const int KeptDone = 2000;

        readonly RenvolorStateStore _store;

        /// <summary>
        /// Only Open builds the store, so every instance works on a state store, with its lock,
        /// that Open picked.
        /// </summary>
        BankTopUpPendingStore(RenvolorStateStore store) => _store = store;

        /// <summary>Opens the store on the shared state file. When that cannot
        /// be opened, it falls back to a throw-away file in the temp directory.</summary>
        public static BankTopUpPendingStore Open(string? filePath = null)
            => new(RenvolorStateStore.Open(filePath ?? "renvolor-state.json")
                   ?? new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-topups-{Guid.NewGuid():N}.json")));

        /// <summary>What a ticket becomes instead of itself.</summary>
        public static string HashTicket(string ticket)
            => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(ticket)));

        /// <summary>
        /// The codes in a transfer's message: the prefix and six letters or
        /// digits right after it — nothing after them is part of the code, and
        /// matching is case-insensitive and tolerates spaces, dots, dashes,
        /// underscores and colons as the separator.
        /// </summary>
        public static IEnumerable<string> CodesIn(string? message, string prefix)
        {
            // A blank message or prefix yields no codes at all.
            if (string.IsNullOrWhiteSpace(message) || string.IsNullOrWhiteSpace(prefix))
                yield break;

            var word = prefix.Trim().ToUpperInvariant();
            // The lookbehind stops a prefix glued to a preceding letter or digit from counting,
            // and the lookahead rejects a run of seven or more characters. A match over 100 ms
            // throws RegexMatchTimeoutException while the codes are enumerated.
            foreach (System.Text.RegularExpressions.Match occurrence in System.Text.RegularExpressions.Regex.Matches(
                message,
                "(?<![A-Za-z0-9])" + System.Text.RegularExpressions.Regex.Escape(prefix.Trim()) + @"[\s.\-_:]*([A-Za-z0-9]{6})(?![A-Za-z0-9])",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant,
                TimeSpan.FromMilliseconds(100)))
            {
                // The result is built from the upper-cased prefix and code, the same form Create
                // stores. Prefix "nap" and message "nap-ab12cd" give "NAPAB12CD".
                yield return word + occurrence.Groups[1].Value.ToUpperInvariant();
            }
        }

        public enum CreateRefusal { None, TooManyForAccount, TooManyInAll }

        /// <summary>
        /// One click is one row: an open row with the same login, amount and
        /// account comes back as that one, with the ticket added to it (at most
        /// five tickets per row). A full cap is a refusal naming its side: the
        /// account's own three, or the store's thousand all together.
        /// </summary>
        public (BankTopUpPending? row, CreateRefusal refusal) Create(
            string login, long amountVnd, int coins, BankTopUpAccount account,
            string prefix, string ticket, DateTime nowUtc)
        {
            var ticketHash = HashTicket(ticket);
            // The login is compared and stored trimmed and in lower case, so " Alice" and "alice"
            // share one account cap.
            var key = login.Trim().ToLowerInvariant();
            return Mutate(items =>
            {
                // Rows that are no longer open at nowUtc count toward neither cap and are never
                // reused.
                var open = items.Where(p => p.IsOpen(nowUtc)).ToList();
                var existing = open.FirstOrDefault(p =>
                    p.Login.Equals(key, StringComparison.OrdinalIgnoreCase) &&
                    p.AmountVnd == amountVnd && p.Bin == account.Bin &&
                    p.Number == account.Number.Trim());
                // The same row comes back even when its five tickets are full; the sixth ticket is
                // then not recorded.
                if (existing is not null)
                {
                    if (!existing.TicketHashes.Contains(ticketHash) && existing.TicketHashes.Count < 5)
                        existing.TicketHashes.Add(ticketHash);
                    return (true, (existing, CreateRefusal.None));
                }
                // The account cap is checked first, so a full account is reported even when the
                // whole store is also full.
                if (open.Count(p => p.Login.Equals(key, StringComparison.OrdinalIgnoreCase)) >= OpenPerAccount)
                    return (false, (null, CreateRefusal.TooManyForAccount));
                if (open.Count >= OpenInAll)
                    return (false, (null, CreateRefusal.TooManyInAll));

                var prefixText = prefix.Trim().ToUpperInvariant();
                string code;
                // The 32-letter alphabet gives 32^6 = 1,073,741,824 codes per prefix. Done rows
                // are also checked, so no kept row shares a code.
                do { code = prefixText + RandomNumberGenerator.GetString(CodeAlphabet, 6); }
                while (items.Any(p => p.Code == code));

                // A row created at 10:00 UTC expires at 10:00 UTC the next day.
                var row = new BankTopUpPending
                {
                    Id = Guid.NewGuid().ToString("N"), Code = code, Login = key,
                    AmountVnd = amountVnd, Coins = coins, Bin = account.Bin,
                    Number = account.Number.Trim(), CreatedUtc = nowUtc,
                    ExpiresUtc = nowUtc + Lifetime, TicketHashes = [ticketHash]
                };
                items.Add(row);
                // Trimming happens only here, after the new row is added.
                Trim(items);
                return (true, (row, CreateRefusal.None));
            });
        }

        public List<BankTopUpPending> All() => Read(items => items.OrderByDescending(p => p.CreatedUtc).ToList());

        public BankTopUpPending? Find(string id) => Read(items => items.FirstOrDefault(p => p.Id == id));

        /// <summary>
        /// The input is trimmed and compared without case, so " napab12cd" finds "NAPAB12CD".
        /// </summary>
        public BankTopUpPending? FindByCode(string code) => Read(items =>
            items.FirstOrDefault(p => p.Code.Equals(code.Trim(), StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// The rows created with at least one of these tickets, newest first.
        /// Only tickets of 16 to 100 characters count, and at most ten of them.
        /// </summary>
        public List<BankTopUpPending> ForTickets(IEnumerable<string> tickets)
        {
            // Tickets of the wrong length are dropped before the limit of ten, and repeated
            // tickets collapse into one hash.
            var hashes = tickets.Where(t => t.Length is >= 16 and <= 100)
                .Take(10).Select(HashTicket).ToHashSet();
            return Read(items => items
                .Where(p => p.TicketHashes.Any(hashes.Contains))
                .OrderByDescending(p => p.CreatedUtc).ToList());
        }

        /// <summary>
        /// Closes a row. Done rows are not deleted. A credited row stays
        /// credited and a rejected row is not rejected again; both return the
        /// old status without a write. Returns null when no row has the id,
        /// otherwise the status the row had before.
        /// </summary>
        public BankTopUpPendingStatus? Finish(string id, BankTopUpPendingStatus status, string by,
            long? receivedVnd, DateTime nowUtc, string? transactionReference = null) => Mutate(items =>
        {
            var row = items.FirstOrDefault(p => p.Id == id);
            if (row is null)
                return (false, (BankTopUpPendingStatus?)null);
            var old = row.Status;
            // Credited is final. A rejected row can still be credited, and a pending row takes any
            // status.
            if (old is BankTopUpPendingStatus.Credited ||
                (old is BankTopUpPendingStatus.Rejected && status is BankTopUpPendingStatus.Rejected))
                return (false, old);

            row.Status = status;
            row.DoneUtc = nowUtc;
            row.DoneBy = by;
            // A null amount keeps the amount already on the row.
            row.ReceivedVnd = receivedVnd ?? row.ReceivedVnd;
            // The first transaction reference seen stays on the row.
            if (!string.IsNullOrWhiteSpace(transactionReference))
                row.TransactionReference ??= transactionReference;
            return (true, (BankTopUpPendingStatus?)old);
        });

        /// <summary>Done rows beyond <see cref="KeptDone"/> go, oldest first
        /// — pending rows are never cut.</summary>
        static void Trim(List<BankTopUpPending> items)
        {
            // Every non-pending row counts as done and is ordered by creation time, not finish
            // time. With 2005 done rows, the 5 created earliest are removed.
            var done = items.Where(p => p.Status is not BankTopUpPendingStatus.Pending)
                .OrderBy(p => p.CreatedUtc).ToList();
            foreach (var old in done.Take(Math.Max(0, done.Count - KeptDone)))
                items.Remove(old);
        }

        /// <summary>
        /// Reads never write; a missing section reads as an empty list.
        /// </summary>
        TResult Read<TResult>(Func<List<BankTopUpPending>, TResult> reader)
        {
            lock (_store.SyncRoot)
                return reader(_store.ReadSection<List<BankTopUpPending>>(SectionKey, JsonOptions) ?? []);
        }

        /// <summary>
        /// A read-modify-write of the one list under the store's lock.
        /// <c>false</c> means "no write".
        /// </summary>
        TResult Mutate<TResult>(Func<List<BankTopUpPending>, (bool save, TResult result)> mutator)
        {
            lock (_store.SyncRoot)
            {
                // Reading inside the lock keeps two writers from each saving a list that lacks the
                // other's change.
                var items = _store.ReadSection<List<BankTopUpPending>>(SectionKey, JsonOptions) ?? [];
                var (save, result) = mutator(items);
                if (save)
                    _store.WriteSection(SectionKey, items, JsonOptions);
                return result;
            }
        }
    }
}
