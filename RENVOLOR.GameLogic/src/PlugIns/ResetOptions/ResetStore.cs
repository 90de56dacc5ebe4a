/*
 * Keeps reset data for one state file: character records are saved as rows through a row backend,
 * while months and the log stay in a JSON section. Open hands out one instance per full path, the
 * constructor loads Data once, and callers mark edits with Changed and later call SaveIfChanged.
 * When no state store is opened, Data lives only in memory and saving does nothing.
 */
using RENVOLOR.Persistence;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

public sealed class ResetStore
{
    private const string FeatureCharacters = "resets.char";

    /// <summary>
    /// Offered to callers that read or change Data; nothing in this class takes it.
    /// </summary>
    public object Lock { get; } = new();

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
    private static readonly ConcurrentDictionary<string, ResetStore> Shared = new(StringComparer.Ordinal);
    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private bool _changed;
    private readonly RenvolorFeatureRowSync<ResetCharacterRecord> _charSync = new();
    private const string SectionKey = "resets";

    public ResetStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
    }

    public ResetStoreData Data { get; }

    /// <summary>One shared reset store per file path.</summary>
    public static ResetStore Open(string fileName)
    {
        // Blank names map to the empty key and a store with no file path; other names are trimmed
        // and made absolute against the base directory, so relative and absolute spellings share
        // one instance.
        var path = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);
        return Shared.GetOrAdd(path, p => new ResetStore(p.Length == 0 ? null : p));
    }

    public void Changed()
    {
        _changed = true;
    }

    public void SaveIfChanged()
    {
        // The flag is cleared in both branches, so changes made while there is no state store are
        // not written later.
        if (!_changed || _stateStore == null)
        {
            _changed = false;
            return;
        }

        _charSync.SaveChanges(_rowBackend, FeatureCharacters, Data.Characters, JsonOptions);
        WriteServerSection();
        _changed = false;
    }

    private void WriteServerSection()
    {
        if (_stateStore == null)
        {
            return;
        }

        // IO and access errors are swallowed, so SaveIfChanged still clears the flag and reports
        // nothing.
        try
        {
            // Only months + log stay in the JSON blob; characters live in rows.
            _stateStore.WriteSection(
                SectionKey,
                new ResetStoreData
                {
                    Months = Data.Months,
                    Log = Data.Log,
                },
                JsonOptions);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
    }

    private ResetStoreData Load()
    {
        if (_stateStore == null)
        {
            return new ResetStoreData();
        }

        var loaded = _stateStore.ReadSection<ResetStoreData>(SectionKey, JsonOptions) ?? new ResetStoreData();
        // Rebuilt with ordinal comparers, inner month maps included, to match the comparers
        // ResetStoreData sets by default.
        loaded.Characters = new Dictionary<string, ResetCharacterRecord>(loaded.Characters, StringComparer.Ordinal);
        loaded.Months = loaded.Months
            .ToDictionary(
                p => p.Key,
                p => new Dictionary<string, int>(p.Value, StringComparer.Ordinal),
                StringComparer.Ordinal);

        // When the row sync reports true, the section is rewritten with an empty character map, so
        // characters are kept only in rows.
        if (_charSync.LoadOrMigrate(_rowBackend, FeatureCharacters, loaded.Characters, JsonOptions))
        {
            _stateStore.WriteSection(
                SectionKey,
                new ResetStoreData { Months = loaded.Months, Log = loaded.Log },
                JsonOptions);
        }

        return loaded;
    }
}

public sealed class ResetStoreData
{
    public Dictionary<string, ResetCharacterRecord> Characters { get; set; } = new(StringComparer.Ordinal);

    public Dictionary<string, Dictionary<string, int>> Months { get; set; } = new(StringComparer.Ordinal);

    public List<ResetLogEntry> Log { get; set; } = new();
}
