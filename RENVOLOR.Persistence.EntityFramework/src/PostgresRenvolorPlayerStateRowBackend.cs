/*
 * Reads and writes rows of JSON text keyed by feature and scope id in
 * renvolor.player_feature_state, and moves expired rows into renvolor.archived_feature_state.
 * Every database call first runs EnsureSchema, which bootstraps the shared schema at most once per
 * instance, and then opens its own connection for that call alone. Writes come in two kinds.
 * UpsertBatch overwrites rows and raises their version. TryCommit is a compare-and-set on the
 * version counter that LoadAllVersioned and FindVersioned return. Timestamps are relabelled as UTC
 * before they are written and converted to UTC when they are read back.
 */
using System.Globalization;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using NpgsqlTypes;

namespace RENVOLOR.Persistence.EntityFramework;

/// <summary>
/// PostgreSQL server table <c>renvolor.player_feature_state</c>.
/// Row-relevant replication stores each feature/account row as opaque JSON text; Npgsql owns the parameterized rows.
/// </summary>
public sealed class PostgresRenvolorPlayerStateRowBackend : IRenvolorPlayerStateRowQueryBackend, IRenvolorVersionedRowBackend
{
    private readonly string _connectionString;
    /// <summary>
    /// Guards the bootstrap so that only one thread runs it at a time.
    /// </summary>
    private readonly object _schemaLock = new();
    /// <summary>
    /// Set only after EnsureSharedSchema returns without throwing. If the bootstrap fails, the flag
    /// stays false and the next call tries again.
    /// </summary>
    private bool _schemaEnsured;

    public PostgresRenvolorPlayerStateRowBackend(string connectionString)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(connectionString);
        _connectionString = connectionString;
    }

    public void EnsureSchema()
    {
        // Fast path. After the first successful bootstrap, later calls return here without taking
        // the lock.
        if (_schemaEnsured)
        {
            return;
        }

        lock (_schemaLock)
        {
            // Checked again under the lock, because another thread may have finished the bootstrap
            // while this one was waiting.
            if (_schemaEnsured)
            {
                return;
            }

            PostgresBootstrap.EnsureSharedSchema(_connectionString);
            _schemaEnsured = true;
        }
    }

    /// <summary>
    /// Returns every row of the feature, in no particular order. Rows past their expiry are still
    /// returned until ArchiveExpired removes them.
    /// </summary>
    public IReadOnlyList<RenvolorFeatureRow> LoadAll(string feature)
    {
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc
            FROM renvolor.player_feature_state
            WHERE feature = @f
            """;
        cmd.Parameters.AddWithValue("f", feature);
        var rows = new List<RenvolorFeatureRow>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            // Does the same mapping as ReadRow, column for column.
            rows.Add(new RenvolorFeatureRow(
                feature,
                reader.GetString(0),
                reader.GetString(1),
                reader.GetDateTime(2).ToUniversalTime(),
                reader.IsDBNull(3) ? null : reader.GetDateTime(3).ToUniversalTime()));
        }

        return rows;
    }

    /// <summary>
    /// Returns null when no row has this feature and scope id.
    /// </summary>
    public RenvolorFeatureRow FindRow(string feature, string scopeId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(feature);
        ArgumentException.ThrowIfNullOrWhiteSpace(scopeId);
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc
            FROM renvolor.player_feature_state
            WHERE feature = @f AND scope_id = @s
            """;
        cmd.Parameters.AddWithValue("f", feature);
        cmd.Parameters.AddWithValue("s", scopeId);
        using var reader = cmd.ExecuteReader();
        return reader.Read() ? ReadRow(reader, feature) : null;
    }

    public IReadOnlyList<RenvolorFeatureRow> LoadScopePage(
        string feature,
        string scopePrefix,
        int offset,
        int limit)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(feature);
        ArgumentNullException.ThrowIfNull(scopePrefix);
        // Allows a page of 1 to 101 rows; a negative offset or a limit outside that range throws
        // before any database work.
        if (offset < 0 || limit is < 1 or > 101)
        {
            throw new ArgumentOutOfRangeException(nameof(limit), "A nonnegative offset and bounded row page are required.");
        }

        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc
            FROM renvolor.player_feature_state
            WHERE feature = @f AND scope_id LIKE @p ESCAPE E'\\'
            ORDER BY updated_at_utc DESC, scope_id
            LIMIT @n OFFSET @skip
            """;
        // Turns the prefix into a LIKE pattern that matches it literally. Backslashes are escaped
        // first so that the escapes added later are not doubled. For example, the prefix a_b%
        // becomes a\_b\%%, which matches only scope ids that start with those exact four
        // characters.
        var pattern = scopePrefix
            .Replace("\\", "\\\\", StringComparison.Ordinal)
            .Replace("%", "\\%", StringComparison.Ordinal)
            .Replace("_", "\\_", StringComparison.Ordinal) +
            "%";
        cmd.Parameters.AddWithValue("f", feature);
        cmd.Parameters.AddWithValue("p", pattern);
        cmd.Parameters.AddWithValue("n", limit);
        cmd.Parameters.AddWithValue("skip", offset);
        var rows = new List<RenvolorFeatureRow>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            rows.Add(ReadRow(reader, feature));
        }

        return rows;
    }

    /// <summary>
    /// Applies all upserts, then all deletes, as one batch in one transaction. If any command
    /// fails, the transaction is disposed without a commit and nothing is kept. When both lists are
    /// empty, it returns without touching the schema or the database.
    /// </summary>
    public void UpsertBatch(IReadOnlyList<RenvolorFeatureRow> upserts, IReadOnlyList<(string Feature, string ScopeId)> deletes)
    {
        // An empty call returns before EnsureSchema, so it never opens a connection.
        if ((upserts.Count == 0) && (deletes.Count == 0))
        {
            return;
        }

        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var transaction = connection.BeginTransaction();
        using var batch = new NpgsqlBatch(connection, transaction);
        foreach (var row in upserts)
        {
            // On a key conflict this overwrites the payload and both timestamps and adds 1 to
            // version. Any TryCommit that still holds the old version will then fail.
            var command = new NpgsqlBatchCommand(
                """
                INSERT INTO renvolor.player_feature_state (feature, scope_id, payload_json, updated_at_utc, expires_at_utc)
                VALUES ($1, $2, $3::jsonb, $4, $5)
                ON CONFLICT (feature, scope_id) DO UPDATE
                SET payload_json = EXCLUDED.payload_json,
                    updated_at_utc = EXCLUDED.updated_at_utc,
                    expires_at_utc = EXCLUDED.expires_at_utc,
                    version = renvolor.player_feature_state.version + 1
                """);
            // The parameters have no names; Npgsql binds them to $1 through $5 in the order they
            // are added, so this order must match the VALUES list.
            command.Parameters.Add(new NpgsqlParameter { Value = row.Feature });
            command.Parameters.Add(new NpgsqlParameter { Value = row.ScopeId });
            command.Parameters.Add(new NpgsqlParameter { Value = row.PayloadJson });
            command.Parameters.Add(new NpgsqlParameter
            {
                Value = DateTime.SpecifyKind(row.UpdatedAtUtc, DateTimeKind.Utc),
                NpgsqlDbType = NpgsqlDbType.TimestampTz,
            });
            command.Parameters.Add(new NpgsqlParameter
            {
                Value = row.ExpiresAtUtc is { } expiry ? DateTime.SpecifyKind(expiry, DateTimeKind.Utc) : DBNull.Value,
                NpgsqlDbType = NpgsqlDbType.TimestampTz,
            });
            batch.BatchCommands.Add(command);
        }

        // Deletes are added after the upserts, so a key that appears in both lists ends up
        // deleted.
        foreach (var (feature, scopeId) in deletes)
        {
            var del = new NpgsqlBatchCommand(
                "DELETE FROM renvolor.player_feature_state WHERE feature = $1 AND scope_id = $2");
            del.Parameters.Add(new NpgsqlParameter { Value = feature });
            del.Parameters.Add(new NpgsqlParameter { Value = scopeId });
            batch.BatchCommands.Add(del);
        }

        // Sends every command in one round trip. The commit on the next line makes them visible
        // together.
        batch.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// Same as LoadAll, but adds each row's version, read from column 4 after the four columns that
    /// ReadRow uses.
    /// </summary>
    public IReadOnlyList<RenvolorVersionedRow> LoadAllVersioned(string feature)
    {
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc, version
            FROM renvolor.player_feature_state
            WHERE feature = @f
            """;
        cmd.Parameters.AddWithValue("f", feature);
        var rows = new List<RenvolorVersionedRow>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            rows.Add(new RenvolorVersionedRow(ReadRow(reader, feature), reader.GetInt64(4)));
        }

        return rows;
    }

    /// <summary>
    /// Returns null when the row does not exist. A caller can treat that as the case where
    /// ExpectedVersion is null in TryCommit.
    /// </summary>
    public RenvolorVersionedRow FindVersioned(string feature, string scopeId)
    {
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc, version
            FROM renvolor.player_feature_state
            WHERE feature = @f AND scope_id = @s
            """;
        cmd.Parameters.AddWithValue("f", feature);
        cmd.Parameters.AddWithValue("s", scopeId);
        using var reader = cmd.ExecuteReader();
        return reader.Read()
            ? new RenvolorVersionedRow(ReadRow(reader, feature), reader.GetInt64(4))
            : null;
    }

    /// <summary>
    /// Uses the same literal prefix match as LoadScopePage, but returns every match with no paging
    /// and no ordering.
    /// </summary>
    public IReadOnlyList<RenvolorFeatureRow> LoadScopeRows(string feature, string scopePrefix)
    {
        ArgumentNullException.ThrowIfNull(scopePrefix);
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc
            FROM renvolor.player_feature_state
            WHERE feature = @f AND scope_id LIKE @p ESCAPE E'\\'
            """;
        cmd.Parameters.AddWithValue("f", feature);
        cmd.Parameters.AddWithValue("p", EscapeLike(scopePrefix) + "%");
        var rows = new List<RenvolorFeatureRow>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            rows.Add(ReadRow(reader, feature));
        }

        return rows;
    }

    /// <summary>
    /// Optimistic write. A null ExpectedVersion means create: the row is inserted with version 1,
    /// and an existing row makes the insert do nothing. Otherwise the row is updated only if its
    /// version still equals ExpectedVersion. In either case, if anything other than exactly one row
    /// is affected, the transaction is rolled back, the appends and deletes are not applied, and
    /// the method returns false. For example, a row at version 3 that two callers both read lets
    /// the first caller write version 4, and the second caller then gets false.
    /// </summary>
    public bool TryCommit(
        RenvolorVersionedWrite write,
        IReadOnlyList<RenvolorFeatureRow> appends,
        IReadOnlyList<(string Feature, string ScopeId)> deletes)
    {
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var transaction = connection.BeginTransaction();
        // With a null write, only the appends and deletes run, and the method returns true unless
        // a command throws.
        if (write is not null)
        {
            using var cmd = connection.CreateCommand();
            cmd.Transaction = transaction;
            cmd.CommandText = write.ExpectedVersion is null
                ? """
                  INSERT INTO renvolor.player_feature_state (feature, scope_id, payload_json, updated_at_utc, expires_at_utc, version)
                  VALUES (@f, @s, @p::jsonb, @u, @e, 1)
                  ON CONFLICT (feature, scope_id) DO NOTHING
                  """
                : """
                  UPDATE renvolor.player_feature_state
                  SET payload_json = @p::jsonb, updated_at_utc = @u, expires_at_utc = @e, version = version + 1
                  WHERE feature = @f AND scope_id = @s AND version = @v
                  """;
            AddRowParameters(cmd, write.Row);
            if (write.ExpectedVersion is { } expectedVersion)
            {
                cmd.Parameters.AddWithValue("v", expectedVersion);
            }

            // 0 means the row already existed (create) or was changed or removed since it was read
            // (update).
            if (cmd.ExecuteNonQuery() != 1)
            {
                transaction.Rollback();
                return false;
            }
        }

        // Runs in the same transaction as the versioned write, so the appends and deletes are
        // committed only together with it.
        if ((appends.Count > 0) || (deletes.Count > 0))
        {
            using var batch = new NpgsqlBatch(connection, transaction);
            foreach (var row in appends)
            {
                // Appends never overwrite anything: a key that already exists is silently skipped
                // and keeps its version.
                var command = new NpgsqlBatchCommand(
                    """
                    INSERT INTO renvolor.player_feature_state (feature, scope_id, payload_json, updated_at_utc, expires_at_utc, version)
                    VALUES ($1, $2, $3::jsonb, $4, $5, 1)
                    ON CONFLICT (feature, scope_id) DO NOTHING
                    """);
                command.Parameters.Add(new NpgsqlParameter { Value = row.Feature });
                command.Parameters.Add(new NpgsqlParameter { Value = row.ScopeId });
                command.Parameters.Add(new NpgsqlParameter { Value = row.PayloadJson });
                command.Parameters.Add(new NpgsqlParameter
                {
                    Value = DateTime.SpecifyKind(row.UpdatedAtUtc, DateTimeKind.Utc),
                    NpgsqlDbType = NpgsqlDbType.TimestampTz,
                });
                command.Parameters.Add(new NpgsqlParameter
                {
                    Value = row.ExpiresAtUtc is { } expiry ? DateTime.SpecifyKind(expiry, DateTimeKind.Utc) : DBNull.Value,
                    NpgsqlDbType = NpgsqlDbType.TimestampTz,
                });
                batch.BatchCommands.Add(command);
            }

            foreach (var (feature, scopeId) in deletes)
            {
                var command = new NpgsqlBatchCommand(
                    "DELETE FROM renvolor.player_feature_state WHERE feature = $1 AND scope_id = $2");
                command.Parameters.Add(new NpgsqlParameter { Value = feature });
                command.Parameters.Add(new NpgsqlParameter { Value = scopeId });
                batch.BatchCommands.Add(command);
            }

            batch.ExecuteNonQuery();
        }

        transaction.Commit();
        return true;
    }

    /// <summary>
    /// Moves rows whose expiry is at or before the cutoff into the archive table in a single
    /// statement, so each row is deleted and archived together or not at all. Rows with no expiry
    /// are never archived. A null feature archives across all features. The archive copy keeps the
    /// payload and updated time but not the expiry or the version.
    /// </summary>
    public int ArchiveExpired(DateTime cutoffUtc, string feature = null)
    {
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var transaction = connection.BeginTransaction();
        using var cmd = connection.CreateCommand();
        cmd.Transaction = transaction;
        // The archive time comes from this process's clock, not the database clock, and every row
        // moved in one call shares it.
        var nowUtc = DateTime.UtcNow;
        cmd.CommandText = feature is null
            ? """
              WITH moved AS (
                  DELETE FROM renvolor.player_feature_state
                  WHERE expires_at_utc IS NOT NULL AND expires_at_utc <= @cutoff
                  RETURNING feature, scope_id, payload_json, updated_at_utc
              )
              INSERT INTO renvolor.archived_feature_state (feature, scope_id, payload_json, updated_at_utc, archived_at_utc)
              SELECT feature, scope_id, payload_json, updated_at_utc, @now FROM moved;
              """
            : """
              WITH moved AS (
                  DELETE FROM renvolor.player_feature_state
                  WHERE feature = @feature AND expires_at_utc IS NOT NULL AND expires_at_utc <= @cutoff
                  RETURNING feature, scope_id, payload_json, updated_at_utc
              )
              INSERT INTO renvolor.archived_feature_state (feature, scope_id, payload_json, updated_at_utc, archived_at_utc)
              SELECT feature, scope_id, payload_json, updated_at_utc, @now FROM moved;
              """;
        cmd.Parameters.AddWithValue("cutoff", DateTime.SpecifyKind(cutoffUtc, DateTimeKind.Utc));
        cmd.Parameters.AddWithValue("now", DateTime.SpecifyKind(nowUtc, DateTimeKind.Utc));
        if (feature is not null)
        {
            cmd.Parameters.AddWithValue("feature", feature);
        }

        // Counts the rows inserted into the archive, which is the same as the number of rows
        // deleted.
        var count = cmd.ExecuteNonQuery();
        transaction.Commit();
        return count;
    }

    public int CountRows(string feature = null)
    {
        // A null feature counts rows of every feature.
        return CountFromTable("renvolor.player_feature_state", feature);
    }

    public int CountArchivedRows(string feature = null)
    {
        return CountFromTable("renvolor.archived_feature_state", feature);
    }

    /// <summary>
    /// Activity-log query for entries whose item serial list contains the given serial,
    /// updated at or after the given time, newest first.
    /// </summary>
    public IReadOnlyList<RenvolorFeatureRow> LoadActivityItemPage(Guid serial, DateTime fromUtc, int limit)
    {
        ArgumentOutOfRangeException.ThrowIfLessThan(limit, 1);
        ArgumentOutOfRangeException.ThrowIfGreaterThan(limit, 101);
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandTimeout = 3;
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc
            FROM renvolor.player_feature_state
            WHERE feature = 'activityLog.entry'
                AND updated_at_utc >= @from
                AND string_to_array(payload_json ->> 'itemSerials', ',') @> ARRAY[@serial]::text[]
            ORDER BY updated_at_utc DESC, scope_id DESC
            LIMIT @limit
            """;
        cmd.Parameters.AddWithValue("serial", serial.ToString("N"));
        cmd.Parameters.AddWithValue("from", DateTime.SpecifyKind(fromUtc, DateTimeKind.Utc));
        cmd.Parameters.AddWithValue("limit", limit);
        using var reader = cmd.ExecuteReader();
        var rows = new List<RenvolorFeatureRow>(limit);
        while (reader.Read())
        {
            rows.Add(ReadRow(reader, "activityLog.entry"));
        }

        return rows;
    }

    /// <summary>
    /// Loads the latest daily economy snapshot, projected to its date, capture time and jewel activity only.
    /// </summary>
    public RenvolorFeatureRow LoadLatestEconomyJewels()
    {
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandTimeout = 3;
        cmd.CommandText =
            """
            SELECT scope_id, jsonb_build_object(
                'dateSydney', payload_json -> 'dateSydney',
                'capturedAtUtc', payload_json -> 'capturedAtUtc',
                'jewelActivity', payload_json -> 'jewelActivity')::text,
                updated_at_utc, expires_at_utc
            FROM renvolor.player_feature_state
            WHERE feature = @feature
            ORDER BY scope_id DESC
            LIMIT 1
            """;
        cmd.Parameters.AddWithValue("feature", "economy.dailySnapshot");
        using var reader = cmd.ExecuteReader();
        return reader.Read() ? ReadRow(reader, "economy.dailySnapshot") : null;
    }

    /// <summary>
    /// Activity-log query for entries of the given kind and PvP mode, updated at or after the given time,
    /// newest first; entries with the same time are ordered by descending scope identifier.
    /// </summary>
    public IReadOnlyList<RenvolorFeatureRow> LoadActivityCombatPage(
        int kind, int mode, DateTime fromUtc, int limit)
    {
        ArgumentOutOfRangeException.ThrowIfLessThan(limit, 1);
        ArgumentOutOfRangeException.ThrowIfGreaterThan(limit, 101);
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandTimeout = 3;
        cmd.CommandText =
            """
            SELECT scope_id, payload_json::text, updated_at_utc, expires_at_utc
            FROM renvolor.player_feature_state
            WHERE feature = 'activityLog.entry'
                AND payload_json ->> 'kind' = @kind
                AND payload_json ->> 'pvpMode' = @mode
                AND updated_at_utc >= @from
            ORDER BY updated_at_utc DESC, scope_id DESC
            LIMIT @limit
            """;
        cmd.Parameters.AddWithValue("kind", kind.ToString(CultureInfo.InvariantCulture));
        cmd.Parameters.AddWithValue("mode", mode.ToString(CultureInfo.InvariantCulture));
        cmd.Parameters.AddWithValue("from", DateTime.SpecifyKind(fromUtc, DateTimeKind.Utc));
        cmd.Parameters.AddWithValue("limit", limit);
        using var reader = cmd.ExecuteReader();
        var rows = new List<RenvolorFeatureRow>(limit);
        while (reader.Read())
        {
            rows.Add(ReadRow(reader, "activityLog.entry"));
        }

        return rows;
    }

    /// <summary>
    /// Same escaping as the inline pattern in LoadScopePage. The caller appends % to make a prefix
    /// match.
    /// </summary>
    private static string EscapeLike(string text)
    {
        return text
            .Replace("\\", "\\\\", StringComparison.Ordinal)
            .Replace("%", "\\%", StringComparison.Ordinal)
            .Replace("_", "\\_", StringComparison.Ordinal);
    }

    /// <summary>
    /// Adds the named parameters f, s, p, u and e that both TryCommit statements use. TryCommit
    /// adds v itself and only for an update.
    /// </summary>
    private static void AddRowParameters(NpgsqlCommand cmd, RenvolorFeatureRow row)
    {
        cmd.Parameters.AddWithValue("f", row.Feature);
        cmd.Parameters.AddWithValue("s", row.ScopeId);
        cmd.Parameters.AddWithValue("p", row.PayloadJson);
        cmd.Parameters.Add(new NpgsqlParameter("u", NpgsqlDbType.TimestampTz)
        {
            Value = DateTime.SpecifyKind(row.UpdatedAtUtc, DateTimeKind.Utc),
        });
        cmd.Parameters.Add(new NpgsqlParameter("e", NpgsqlDbType.TimestampTz)
        {
            Value = row.ExpiresAtUtc is { } expiry ? DateTime.SpecifyKind(expiry, DateTimeKind.Utc) : DBNull.Value,
        });
    }

    /// <summary>
    /// Expects scope id, payload text, updated time and expiry at positions 0 to 3; the feature
    /// comes from the caller, not from the result set.
    /// </summary>
    private static RenvolorFeatureRow ReadRow(NpgsqlDataReader reader, string feature)
    {
        return new RenvolorFeatureRow(
            feature,
            reader.GetString(0),
            reader.GetString(1),
            reader.GetDateTime(2).ToUniversalTime(),
            reader.IsDBNull(3) ? null : reader.GetDateTime(3).ToUniversalTime());
    }

    /// <summary>
    /// The table name is put straight into the SQL text and is only ever one of the two fixed names
    /// above; the feature is always passed as a parameter. COUNT returns a 64-bit number, and
    /// Convert.ToInt32 throws OverflowException if it exceeds int.MaxValue.
    /// </summary>
    private int CountFromTable(string table, string feature)
    {
        EnsureSchema();
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText = feature is null ? $"SELECT COUNT(*) FROM {table}" : $"SELECT COUNT(*) FROM {table} WHERE feature = @f";
        if (feature is not null)
        {
            cmd.Parameters.AddWithValue("f", feature);
        }

        return Convert.ToInt32(cmd.ExecuteScalar());
    }
}
