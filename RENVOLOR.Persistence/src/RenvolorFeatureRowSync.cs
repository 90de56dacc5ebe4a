/*
 * Keeps a dictionary of values keyed by scope id in step with one JSON row per scope in a backend
 * store. LoadOrMigrate either rebuilds the dictionary from stored rows or seeds an empty store
 * from it, and records the JSON last persisted for each scope. SaveChanges writes only entries
 * whose JSON differs from that record and deletes rows whose scope has left the dictionary.
 * MarkDirty and MarkFullScanPending decide whether the next save checks only marked scopes or
 * every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace RENVOLOR.Persistence;

// (既存バックエンドクラスに、差分戦略を使ってフラット行ストアから復元する機能を持たせる)
public sealed class RenvolorFeatureRowSync<T>
{
    /// <summary>
    /// Maps each scope id to the JSON last written to or read from the backend, and drives both
    /// change detection and delete detection.
    /// </summary>
    private readonly Dictionary<string, string> lastPersistedJson = new(StringComparer.Ordinal);
    private readonly HashSet<string> dirtyScopeIds = new(StringComparer.Ordinal);
    private bool needsFullScan;

    public void MarkDirty(string scopeId)
    {
	    dirtyScopeIds.Add(scopeId);
    }
    public void MarkFullScanPending()
    {
	    needsFullScan = true;
    }

    public bool LoadOrMigrate(
	    IRenvolorPlayerStateRowBackend backend,
	    string feature,
	    Dictionary<string, T> legacyJsonDict,
	    JsonSerializerOptions options,
	    Func<string, T, DateTime?>? getExpiryUtc = null)
    {
	    var rows = backend.LoadAll(feature);
	    // Stored rows take precedence: the caller's dictionary is discarded and rebuilt from them,
	    // and the method returns false because nothing was written.
	    if (rows.Count > 0)
	    {
		    legacyJsonDict.Clear();
		    lastPersistedJson.Clear();
		    foreach (var row in rows)
		    {
			    try
			    {
				    var value = JsonSerializer.Deserialize<T>(row.PayloadJson, options);
				    // Rows that are unreadable or deserialize to null enter neither map, so a
				    // later full-scan save leaves them in the store.
				    if (value is not null)
				    {
					    legacyJsonDict[row.ScopeId] = value;
					    lastPersistedJson[row.ScopeId] = row.PayloadJson;
				    }
			    }
			    catch (JsonException)
			    {
				    // 壊れた行はスキップ（フェイルセーフ）
			    }
		    }
		    return false;
	    }

	    // If both the store and the dictionary are empty, there is nothing to migrate.
	    if (legacyJsonDict.Count == 0)
		    return false;

	    var nowUtc = DateTime.UtcNow;
	    var upserts = new List<RenvolorFeatureRow>(legacyJsonDict.Count);
	    foreach (var kvp in legacyJsonDict)
	    {
		    var scopeId = kvp.Key;
		    var value = kvp.Value;
		    var json = JsonSerializer.Serialize(value, options);
		    upserts.Add(new RenvolorFeatureRow(
			    feature,
			    scopeId,
			    json,
			    nowUtc,
			    getExpiryUtc?.Invoke(scopeId, value)));
	    }

	    // The migration writes every entry with one shared timestamp and no deletes. The snapshot
	    // changes only after that write returns.
	    backend.UpsertBatch(upserts, Array.Empty<(string Feature, string ScopeId)>());
	    foreach (var row in upserts)
		    lastPersistedJson[row.ScopeId] = row.PayloadJson;
	    return true;
    }

    public int SaveChanges(
	    IRenvolorPlayerStateRowBackend backend,
	    string feature,
	    Dictionary<string, T> currentDict,
	    JsonSerializerOptions options,
	    Func<string, T, DateTime?>? getExpiryUtc = null,
	    bool useDirtySetOnly = false)
    {
	    var nowUtc = DateTime.UtcNow;
	    var upserts = new List<RenvolorFeatureRow>();
	    var deletes = new List<(string Feature, string ScopeId)>();

	    // A save is incremental only when it is requested, no full scan is pending and at least
	    // one scope is marked. For example, useDirtySetOnly set to true with an empty dirty set
	    // falls back to a full scan.
	    var incremental = useDirtySetOnly && !needsFullScan && dirtyScopeIds.Count > 0;
	    if (incremental)
	    {
		    foreach (var scopeId in dirtyScopeIds)
		    {
			    if (currentDict.TryGetValue(scopeId, out var value))
			    {
				    var json = JsonSerializer.Serialize(value, options);
				    if (!lastPersistedJson.TryGetValue(scopeId, out var prevJson) || !string.Equals(prevJson, json, StringComparison.Ordinal))
				    {
					    upserts.Add(new RenvolorFeatureRow(
						    feature,
						    scopeId,
						    json,
						    nowUtc,
						    getExpiryUtc?.Invoke(scopeId, value)));
				    }
			    }
			    else if (lastPersistedJson.ContainsKey(scopeId))
			    {
				    // A delete is issued only for scopes known to be stored. A marked scope that
				    // is absent from both maps produces nothing.
				    deletes.Add((feature, scopeId));
			    }
		    }
	    }
	    else
	    {
		    foreach (var kvp in currentDict)
		    {
			    var scopeId = kvp.Key;
			    var value = kvp.Value;
			    var json = JsonSerializer.Serialize(value, options);
			    if (!lastPersistedJson.TryGetValue(scopeId, out var prevJson) || !string.Equals(prevJson, json, StringComparison.Ordinal))
			    {
				    upserts.Add(new RenvolorFeatureRow(
					    feature,
					    scopeId,
					    json,
					    nowUtc,
					    getExpiryUtc?.Invoke(scopeId, value)));
			    }
		    }

		    // Example: a dictionary {a} against a snapshot {a, b}, with a unchanged, gives no
		    // upserts and one delete for b, and returns 1. Deletes are collected into a list
		    // before the snapshot is modified.
		    foreach (var scopeId in lastPersistedJson.Keys.Where(id => !currentDict.ContainsKey(id)))
		    {
			    deletes.Add((feature, scopeId));
		    }
	    }

	    if (upserts.Count > 0 || deletes.Count > 0)
		    backend.UpsertBatch(upserts, deletes);

	    // This runs after the backend call, so if that call throws, the snapshot and the dirty set
	    // stay unchanged and the next save retries the same changes.
	    foreach (var row in upserts)
		    lastPersistedJson[row.ScopeId] = row.PayloadJson;

	    foreach (var delete in deletes)
		    lastPersistedJson.Remove(delete.ScopeId);

	    dirtyScopeIds.Clear();
	    // A pending full scan is cleared only by a full pass, because an incremental save may skip
	    // unmarked scopes.
	    if (!incremental)
		    needsFullScan = false;
		return upserts.Count + deletes.Count;
    }
}
