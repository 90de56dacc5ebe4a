using System;
using System.IO;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.CatchupCap;

/// <summary>
/// Store for the catchup cap plugin's persisted trigger state.
/// </summary>
/// <remarks>
/// The store is a thin wrapper around <see cref="RenvolorStateStore"/>; it owns the JSON section <c>"catchupCap"</c> and round-trips a <see cref="CatchupCapStoreData"/> record.
/// Passing <see langword="null"/>, an empty string, or a whitespace-only string opens a throw-away store in a uniquely named file under the temporary directory.
/// </remarks>
public sealed class CatchupCapStore
{
	private const string SectionKey = "catchupCap";

	private static readonly JsonSerializerOptions JsonOptions = new()
	{
		WriteIndented = false
	};

	private readonly RenvolorStateStore _store;

	private CatchupCapStore(RenvolorStateStore store)
	{
		_store = store;
	}

	/// <summary>
	/// Opens the catchup-cap store. A non-empty path opens that file; an empty path opens a throw-away store in the temporary directory.
	/// </summary>
	public static CatchupCapStore Open(string? filePath)
	{
		RenvolorStateStore? inner = string.IsNullOrWhiteSpace(filePath)
			? null
			: RenvolorStateStore.Open(filePath);

		// Without a file name, fall back to a throw-away store in a uniquely named temporary file.
		inner ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-catchup-{Guid.NewGuid():N}.json"));

		return new CatchupCapStore(inner);
	}

	public TResult Read<TResult>(Func<CatchupCapStoreData, TResult> reader)
	{
		// Locking the inner store's SyncRoot serializes reads with Mutate and with other users of
		// that store.
		lock (_store.SyncRoot)
		{
			// A missing section yields a new default record with null timestamps and empty names.
			CatchupCapStoreData data = _store.ReadSection<CatchupCapStoreData>(SectionKey, JsonOptions) ?? new CatchupCapStoreData();
			return reader(data);
		}
	}

	/// <summary>
	/// The mutator runs under the store lock and returns whether it changed data; only then is the
	/// section written back.
	/// </summary>
	public TResult Mutate<TResult>(Func<CatchupCapStoreData, (bool mutated, TResult result)> mutator)
	{
		lock (_store.SyncRoot)
		{
			CatchupCapStoreData data = _store.ReadSection<CatchupCapStoreData>(SectionKey, JsonOptions) ?? new CatchupCapStoreData();

			(bool mutated, TResult result) = mutator(data);

			// Changes made while returning false are not persisted.
			if (mutated)
			{
				_store.WriteSection(SectionKey, data, JsonOptions);
			}

			return result;
		}
	}
}
