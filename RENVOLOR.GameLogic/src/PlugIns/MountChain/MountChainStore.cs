using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.MountChain;

/// <summary>
/// Persistence for the mount chain, stored as a named section in the shared state file.
/// </summary>
public sealed class MountChainStore
{
    /// <summary>
    /// The shared state file stores this section under this key; changing it leaves existing data
    /// unread.
    /// </summary>
    private const string SectionKey = "mountChain";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private MountChainStore(RenvolorStateStore store) => _store = store;

    /// <summary>
    /// Opens the mount chain section of the shared state file at <paramref name="filePath"/>.
    /// A null/empty path falls back to a unique temp file.
    /// </summary>
    public static MountChainStore Open(string filePath)
    {
        // A blank path gives a new, uniquely named temp file on every call, so nothing carries
        // over between Open calls.
        RenvolorStateStore? shared = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
        shared ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-mounts-{Guid.NewGuid():N}.json"));
        return new MountChainStore(shared);
    }

    /// <summary>Thread-safe read of the whole account/owed map.</summary>
    public T Read<T>(Func<MountChainStoreData, T> read)
    {
        // This locks the shared store's SyncRoot, so it also excludes writers of other sections in
        // the same file.
        lock (_store.SyncRoot)
        {
            // A missing section reads as empty data, and Read does not write it back.
            MountChainStoreData section = _store.ReadSection<MountChainStoreData>(SectionKey, JsonOptions)
                ?? new MountChainStoreData();
            return read(section);
        }
    }

    /// <summary>Thread-safe read-modify-write against the shared state file.</summary>
    public void Update(Action<MountChainStoreData> mutate)
    {
        lock (_store.SyncRoot)
        {
            MountChainStoreData section = _store.ReadSection<MountChainStoreData>(SectionKey, JsonOptions)
                ?? new MountChainStoreData();
            // If mutate throws, WriteSection is skipped and the file keeps its previous section.
            mutate(section);
            _store.WriteSection(SectionKey, section, JsonOptions);
        }
    }
}

public sealed class MountChainStoreData
{
    // Keyed by login, case-insensitively.
    public Dictionary<string, MountAccountState> Accounts { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, List<GiftCodeOwedReward>> Owed { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);
}
