/*
 * Caps how many distinct login names may be in at once, using a ceiling taken from a licence that
 * falls back to 10 whenever a check fails. Evaluate computes the ceiling, licensee and folder
 * count. Resolve and ReevaluateAndEnforce combine that ceiling with the stored volume. TryAdmit
 * counts the union of names admitted here and names other instances report through the shared
 * store. Admissions and disconnects schedule a background publish of the local names, and a timer
 * republishes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Integrity;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic;

public static class LicensedPlayerLimit
{
    public const int DefaultMaximum = 10;

    /// <summary>
    /// Maps login name to player. Names compare case-insensitively, so "Abc" and "abc" take one
    /// seat.
    /// </summary>
    private static readonly Dictionary<string, Player> _admitted = new Dictionary<string, Player>(StringComparer.OrdinalIgnoreCase);

    private static readonly Lock _sync = new Lock();

    private static byte[] _licenceBytes;

    private static Func<IntegrityStatus> _integrityStatusProvider;

    private static Func<byte[], DateOnly, PlayerLicense> _evaluator;

    /// <summary>
    /// The stored ceiling. ReevaluateAndEnforce can only lower it, while ApplyLicence and the
    /// Maximum setter can raise it.
    /// </summary>
    private static int _volume = 10;

    private static bool _hasApplied;

    private static IReadOnlyCollection<string> _cachedPeerSet = Array.Empty<string>();

    private static DateTime _cachedPeerAt = DateTime.MinValue;

    /// <summary>
    /// Holds 1 while a publish task runs, so only the caller that flips it from 0 starts a task.
    /// </summary>
    private static int _reconcileScheduled;

    private static int _reconcilePending;

    private static global::System.Threading.Timer _heartbeat;

    private static string _licensee;

    public static int Maximum
    {
        get
        {
            return Resolve(DateTime.UtcNow);
        }
        set
        {
            // Values below 1 are raised to 1, so setting 0 stores 1.
            Volatile.Write(ref _volume, Math.Max(1, value));
        }
    }

    public static string Licensee
    {
        get
        {
            return _licensee;
        }
        set
        {
            _licensee = value;
        }
    }

    public static int Count
    {
        get
        {
            using (_sync.EnterScope())
            {
                return _admitted.Count;
            }
        }
    }

    public static int TotalCount
    {
        get
        {
            IReadOnlyCollection<string> elsewhere = PeersLicensedElsewhere();
            using (_sync.EnterScope())
            {
                // The union counts a name once even when it is admitted here and also reported by
                // a peer. For example, 4 local names and 3 peer names with 1 in common give 6.
                return _admitted.Keys.Union<string>(elsewhere, StringComparer.OrdinalIgnoreCase).Count();
            }
        }
    }

    public static void StartSharing()
    {
        // Runs only when a shared store exists. Once _heartbeat is set, later calls do nothing.
        // The first tick fires at once, then one fires every 30 seconds.
        if (ArenaShared.Current != null && _heartbeat == null)
        {
            _heartbeat = new global::System.Threading.Timer(delegate
            {
                PublishOwnSet();
                DeveloperHub.NotePlayers(TotalCount);
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(30.0));
        }
    }

    public static bool TryAdmit(Player player, string loginName)
    {
        if (player != null)
        {
            bool? isBot = player.Account?.IsBot;
            // Bot accounts pass without taking a seat or being tracked for disconnect.
            if (isBot.GetValueOrDefault())
            {
                return true;
            }
        }
        if (FolderSeat.IsBlocked)
        {
            return false;
        }
        int num = ReevaluateAndEnforce(DateTime.UtcNow);
        // Peers are fetched before _sync is taken, so the shared-store call never runs under the
        // lock.
        IReadOnlyCollection<string> readOnlyCollection = PeersLicensedElsewhere();
        using (_sync.EnterScope())
        {
            int num2 = _admitted.Keys.Union<string>(readOnlyCollection, StringComparer.OrdinalIgnoreCase).Count();
            // A name already seated here or elsewhere is admitted again without counting twice,
            // and its entry is rebound to the new player.
            bool flag = _admitted.ContainsKey(loginName) || readOnlyCollection.Contains(loginName, StringComparer.OrdinalIgnoreCase);
            // With a limit of 10 and a union of 10, a new name is refused unless
            // DeveloperHub.AllowOverLimit returns true. When admitted, the count reported includes
            // the newcomer.
            if (!flag && num2 >= num && !DeveloperHub.AllowOverLimit(DateTime.UtcNow))
            {
                return false;
            }
            _admitted[loginName] = player;
            DeveloperHub.NotePlayers(flag ? num2 : (num2 + 1));
        }
        ScheduleReconcile();
        if (player != null)
        {
            player.PlayerDisconnected += OnPlayerDisconnected;
        }
        return true;
    }

    public static void ConfigureBuildIntegrity(Func<IntegrityStatus> integrityStatusProvider, Func<byte[], DateOnly, PlayerLicense> licenseEvaluator = null)
    {
        // A null provider throws, while a null evaluator keeps the current one. Marking the limit
        // applied makes Resolve and ReevaluateAndEnforce cap the stored volume by each evaluation.
        _integrityStatusProvider = integrityStatusProvider ?? throw new ArgumentNullException("integrityStatusProvider");
        if (licenseEvaluator != null)
        {
            _evaluator = licenseEvaluator;
        }
        _hasApplied = true;
    }

    public static int ApplyLicence(byte[] licenceBytes, DateTime? nowUtc = null)
    {
        // Copies the bytes, so later changes by the caller have no effect. Null or empty input
        // becomes null, which lets Evaluate fall back to DeveloperHub.LicenceFile.
        _licenceBytes = ((licenceBytes != null && licenceBytes.Length != 0) ? licenceBytes.ToArray() : null);
        _hasApplied = true;
        (int num, string licensee, _) = Evaluate(nowUtc ?? DateTime.UtcNow);
        Volatile.Write(ref _volume, num);
        // Writes the evaluated ceiling directly, so unlike ReevaluateAndEnforce it can raise the
        // limit. The licensee is kept only above the default of 10.
        Licensee = ((num > 10) ? licensee : null);
        return num;
    }

    public static int ReevaluateAndEnforce(DateTime nowUtc)
    {
        (int num, string licensee, _) = Evaluate(nowUtc);
        int num2 = Volatile.Read(in _volume);
        // Before any setup, and with a stored value of 10 or less, the stored value stands.
        // Otherwise the lower value wins and is written back: stored 25 and evaluated 10 give 10.
        int num3 = ((_hasApplied || num2 > 10) ? Math.Min(num2, num) : num2);
        if (_hasApplied || num2 > 10)
        {
            Volatile.Write(ref _volume, num3);
            // Clears the licensee when the evaluation falls to the default level, and fills it
            // only when none is set.
            if (num <= 10)
            {
                Licensee = null;
            }
            else if (Licensee == null)
            {
                Licensee = licensee;
            }
        }
        // A blocked folder seat reports 0 but leaves the stored volume unchanged.
        return FolderSeat.IsBlocked ? 0 : num3;
    }

    public static int FoldersAllowed(DateTime nowUtc)
    {
        return Evaluate(nowUtc).Folders;
    }

    /// <summary>
    /// Restores the configuration defaults. Admitted names and the peer cache are cleared
    /// separately by ResetSharedUsage.
    /// </summary>
    internal static void Reset()
    {
        _licenceBytes = null;
        _integrityStatusProvider = null;
        _evaluator = null;
        _hasApplied = false;
        Volatile.Write(ref _volume, 10);
        Licensee = null;
    }

    private static int Resolve(DateTime now)
    {
        int item = Evaluate(now).Ceiling;
        int num = Volatile.Read(in _volume);
        // Uses the same combination as ReevaluateAndEnforce, but writes nothing back.
        int num2 = ((_hasApplied || num > 10) ? Math.Min(num, item) : num);
        return FolderSeat.IsBlocked ? 0 : num2;
    }

    private static (int Ceiling, string Licensee, int Folders) Evaluate(DateTime nowUtc)
    {
        IntegrityStatus status = _integrityStatusProvider?.Invoke() ?? default(IntegrityStatus);
        if (status == IntegrityStatus.ShellMissing || status == IntegrityStatus.Tampered || status == IntegrityStatus.KeyStoreMissing)
        {
            return (Ceiling: 10, Licensee: null, Folders: 1);
        }
        if (DeveloperHub.IsHubUnreachablePastGrace(nowUtc))
        {
            return (Ceiling: 10, Licensee: null, Folders: 1);
        }
        // Bytes from ApplyLicence take precedence. Otherwise a non-empty DeveloperHub.LicenceFile
        // is encoded as UTF-8.
        byte[] array = _licenceBytes ?? ((DeveloperHub.LicenceFile is { Length: >0 } licenceFile) ? Encoding.UTF8.GetBytes(licenceFile) : null);
        byte[] bytes = array;
        if (bytes == null || bytes.Length == 0)
        {
            return (Ceiling: 10, Licensee: null, Folders: 1);
        }
        DateOnly now = DateOnly.FromDateTime(nowUtc);
        PlayerLicense playerLicense = (_evaluator ?? DefaultEvaluate)(bytes, now);
        if (!playerLicense.IsValid)
        {
            return (Ceiling: 10, Licensee: null, Folders: 1);
        }
        if (DeveloperHub.IsWithdrawn(Encoding.UTF8.GetString(bytes)))
        {
            return (Ceiling: 10, Licensee: null, Folders: 1);
        }
        // Each failed check above gives ceiling 10, no licensee and 1 folder. A valid licence
        // allowing 0 players still gives 1, and 80 folders are clamped to 50.
        return (Ceiling: Math.Max(1, playerLicense.MaximumPlayers), Licensee: playerLicense.Licensee, Folders: Math.Clamp(playerLicense.Folders, 1, 50));
    }

    private static PlayerLicense DefaultEvaluate(byte[] bytes, DateOnly c)
    {
        return PlayerLicense.CheckWithEmbeddedKeys(bytes, DeveloperHub.MachineId.Length != 0 ? DeveloperHub.MachineId : PlayerLicense.MachineId, c, (DeveloperHub.LegacyMachineId.Length != 0) ? DeveloperHub.LegacyMachineId : PlayerLicense.LegacyMachineId);
    }

    internal static void ResetSharedUsage()
    {
        using (_sync.EnterScope())
        {
            _admitted.Clear();
            _cachedPeerAt = DateTime.MinValue;
            _cachedPeerSet = Array.Empty<string>();
        }
    }

    private static IReadOnlyCollection<string> PeersLicensedElsewhere()
    {
        IArenaShared current = ArenaShared.Current;
        if (current == null)
        {
            return Array.Empty<string>();
        }
        // Peer results are reused for 3 seconds. A failed lookup caches an empty set with a fresh
        // timestamp, so the store is asked again only after 3 seconds.
        if (DateTime.UtcNow - _cachedPeerAt < TimeSpan.FromSeconds(3.0))
        {
            return _cachedPeerSet;
        }
        try
        {
            _cachedPeerSet = current.LicensedElsewhere(RenvolorSeasonInstance.Current);
        }
        catch (Exception)
        {
            _cachedPeerSet = Array.Empty<string>();
        }
        _cachedPeerAt = DateTime.UtcNow;
        return _cachedPeerSet;
    }

    private static void ScheduleReconcile()
    {
        if (ArenaShared.Current != null)
        {
            Interlocked.Exchange(ref _reconcilePending, 1);
            if (Interlocked.Exchange(ref _reconcileScheduled, 1) == 0)
            {
                global::System.Threading.Tasks.Task.Run(delegate
                {
                    try
                    {
                        // Clearing the pending flag before each publish means a request that
                        // arrives mid-publish triggers one more pass with the newer names.
                        while (Interlocked.Exchange(ref _reconcilePending, 0) == 1)
                        {
                            PublishOwnSet();
                        }
                    }
                    finally
                    {
                        Interlocked.Exchange(ref _reconcileScheduled, 0);
                    }
                });
            }
        }
    }

    private static void PublishOwnSet()
    {
        IArenaShared current = ArenaShared.Current;
        if (current == null)
        {
            return;
        }
        List<string> names;
        using (_sync.EnterScope())
        {
            // Names are copied under the lock and published outside it. Publish errors are
            // swallowed, so the timer and the reconcile task keep running.
            names = _admitted.Keys.ToList();
        }
        try
        {
            current.PublishLicensed(RenvolorSeasonInstance.Current, names);
        }
        catch (Exception)
        {
        }
    }

    private static ValueTask OnPlayerDisconnected(Player player)
    {
        // Unsubscribes first, then removes every name bound to this player. It iterates over a
        // copy because entries are removed during the loop.
        player.PlayerDisconnected -= OnPlayerDisconnected;
        using (_sync.EnterScope())
        {
            foreach (KeyValuePair<string, Player> item in _admitted.ToList())
            {
                var (key, value) = item;
                if (value == player)
                {
                    _admitted.Remove(key);
                }
            }
        }
        ScheduleReconcile();
        return ValueTask.CompletedTask;
    }
}
