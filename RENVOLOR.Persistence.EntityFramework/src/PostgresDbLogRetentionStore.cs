/*
 * Appends chat lines to Postgres and runs a retention pass that archives old chat_log and admin
 * audit rows as gzip-compressed JSON before deleting them. Each database entry point first calls
 * EnsureSchema, which runs the shared bootstrap for a connection string and remembers it. The
 * purge reads the old rows, writes and checks the archive, and only then deletes inside one
 * transaction using the same cutoff. PostgresExporter adapts that purge to
 * IDbLogRetentionExporter, and RegisterExporter installs it in DbLogRetentionRegistry.
 * ExportBeforeDelete offers the same write-then-verify step to callers that supply their own rows
 * and delete action.
 */
using System.IO.Compression;
using System.Text.Json;
using RENVOLOR.Interfaces;
using Npgsql;
using NpgsqlTypes;

namespace RENVOLOR.Persistence.EntityFramework;

/// <summary>
/// Postgres chat_log + admin.AdminAuditEntry retention.
/// </summary>
public static class PostgresDbLogRetentionStore
{
    /// <summary>
    /// Holds one connection string and forwards to ExportAndPurgePostgres without a utcNow, so the
    /// archive is stamped with the current time.
    /// </summary>
    private sealed class PostgresExporter : IDbLogRetentionExporter
    {
        private readonly string _connectionString;

        public PostgresExporter(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DbLogPurgeResult ExportAndPurgeOlderThan(DateTime cutoffUtc, string archiveDirectory)
            => PostgresDbLogRetentionStore.ExportAndPurgePostgres(_connectionString, cutoffUtc, archiveDirectory);
    }

    /// <summary>
    /// Shared by every export, giving compact output; the anonymous objects' lowercase property
    /// names are written as declared.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false
    };

    /// <summary>
    /// Only the most recent connection string is remembered, so alternating between two strings
    /// runs the bootstrap again on each switch.
    /// </summary>
    private static string? _ensuredConnectionString;
    private static readonly object SchemaLock = new();

    public static void EnsureSchema(string connectionString)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(connectionString);
        // The unlocked check lets repeat calls skip the lock. The check inside the lock stops two
        // threads from both running the bootstrap, and the field is set only after
        // EnsureSharedSchema returns, so a failed bootstrap is retried on the next call.
        if (string.Equals(_ensuredConnectionString, connectionString, StringComparison.Ordinal))
            return;
        lock (SchemaLock)
        {
            if (string.Equals(_ensuredConnectionString, connectionString, StringComparison.Ordinal))
                return;
            PostgresBootstrap.EnsureSharedSchema(connectionString);
            _ensuredConnectionString = connectionString;
        }
    }

    public static void AppendChatLine(
        string connectionString,
        DateTime timeUtc,
        int serverId,
        string mapName,
        string sender,
        Guid accountId,
        int kind,
        string? receiver,
        string text)
    {
        EnsureSchema(connectionString);
        using var conn = new NpgsqlConnection(connectionString);
        conn.Open();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = """
            INSERT INTO renvolor.chat_log (time_utc, server_id, map_name, sender, account_id, kind, receiver, text)
            VALUES (@t, @sid, @map, @sender, @acc, @kind, @recv, @txt);
            """;
        // SpecifyKind relabels the value without converting it, so a Local or Unspecified time is
        // stored as if its clock reading were already UTC.
        cmd.Parameters.Add(new NpgsqlParameter("t", NpgsqlDbType.TimestampTz) { Value = DateTime.SpecifyKind(timeUtc, DateTimeKind.Utc) });
        cmd.Parameters.AddWithValue("sid", serverId);
        cmd.Parameters.AddWithValue("map", mapName);
        cmd.Parameters.AddWithValue("sender", sender);
        cmd.Parameters.AddWithValue("acc", accountId);
        cmd.Parameters.AddWithValue("kind", kind);
        // A null receiver is sent as DBNull so the column holds SQL NULL.
        cmd.Parameters.AddWithValue("recv", (object?)receiver ?? DBNull.Value);
        cmd.Parameters.AddWithValue("txt", text);
        cmd.ExecuteNonQuery();
    }

    public static DbLogPurgeResult ExportAndPurgePostgres(
        string connectionString,
        DateTime cutoffUtc,
        string archiveDirectory,
        DateTimeOffset? utcNow = null)
    {
        EnsureSchema(connectionString);
        // This one UTC-labelled cutoff is used by both reads and both deletes. The comparison is
        // strict, so a row stamped exactly at the cutoff is kept.
        cutoffUtc = DateTime.SpecifyKind(cutoffUtc, DateTimeKind.Utc);

        using var conn = new NpgsqlConnection(connectionString);
        conn.Open();

        // All matching rows are buffered in memory as anonymous objects and later serialized as
        // the chatLog array.
        var chatRows = new List<object>();

        using (var read = conn.CreateCommand())
        {
            read.CommandText = """
                SELECT id, time_utc, server_id, map_name, sender, account_id, kind, receiver, text
                FROM renvolor.chat_log
                WHERE time_utc < @cutoff
                ORDER BY id;
                """;
            read.Parameters.Add(new NpgsqlParameter("cutoff", NpgsqlDbType.TimestampTz) { Value = cutoffUtc });
            using var r = read.ExecuteReader();
            while (r.Read())
            {
                chatRows.Add(new
                {
                    id = r.GetInt64(0),
                    timeUtc = r.GetDateTime(1).ToUniversalTime(),
                    serverId = r.GetInt32(2),
                    mapName = r.GetString(3),
                    sender = r.GetString(4),
                    accountId = r.GetGuid(5),
                    kind = r.GetInt32(6),
                    receiver = r.IsDBNull(7) ? null : r.GetString(7),
                    text = r.GetString(8)
                });
            }
        }

        var auditRows = new List<object>();
        // When the audit table is absent, the audit read and delete are skipped and only chat rows
        // are archived.
        var hasAudit = TableExists(conn, "admin", "AdminAuditEntry");
        if (hasAudit)
        {
            using var read = conn.CreateCommand();
            read.CommandText = """
                SELECT "Id", "StartedAt", "CompletedAt", "Username", "Role", "Action", "Outcome"
                FROM admin."AdminAuditEntry"
                WHERE "StartedAt" < @cutoff
                ORDER BY "StartedAt";
                """;
            read.Parameters.Add(new NpgsqlParameter("cutoff", NpgsqlDbType.TimestampTz) { Value = cutoffUtc });
            using var r = read.ExecuteReader();
            while (r.Read())
            {
                auditRows.Add(new
                {
                    id = r.GetGuid(0),
                    startedAt = r.GetDateTime(1).ToUniversalTime(),
                    completedAt = r.IsDBNull(2) ? (DateTime?)null : r.GetDateTime(2).ToUniversalTime(),
                    username = r.GetString(3),
                    role = r.GetString(4),
                    action = r.GetString(5),
                    outcome = r.GetString(6)
                });
            }
        }

        // With nothing older than the cutoff, no archive is written and the result carries a null
        // path.
        if (chatRows.Count == 0 && auditRows.Count == 0)
            return new DbLogPurgeResult(0, 0, null);

        var archivePath = WriteCompressedExport(archiveDirectory, cutoffUtc, chatRows, auditRows, utcNow ?? DateTimeOffset.UtcNow);
        // A missing or empty archive throws before the transaction starts, so nothing is deleted.
        if (!File.Exists(archivePath) || new FileInfo(archivePath).Length == 0)
        {
            throw new IOException($"Aborting database log delete: export archive was not written to {archivePath}.");
        }

        // Both deletes commit together. If either throws, the transaction is disposed without
        // Commit and rolls back, while the archive already on disk stays. The returned counts are
        // rows actually deleted by these statements.
        using var tx = conn.BeginTransaction();
        var chatDeleted = 0;
        if (chatRows.Count > 0)
        {
            using var del = conn.CreateCommand();
            del.Transaction = tx;
            del.CommandText = "DELETE FROM renvolor.chat_log WHERE time_utc < @cutoff;";
            del.Parameters.Add(new NpgsqlParameter("cutoff", NpgsqlDbType.TimestampTz) { Value = cutoffUtc });
            chatDeleted = del.ExecuteNonQuery();
        }

        var auditDeleted = 0;
        if (auditRows.Count > 0 && hasAudit)
        {
            using var del = conn.CreateCommand();
            del.Transaction = tx;
            del.CommandText = "DELETE FROM admin.\"AdminAuditEntry\" WHERE \"StartedAt\" < @cutoff;";
            del.Parameters.Add(new NpgsqlParameter("cutoff", NpgsqlDbType.TimestampTz) { Value = cutoffUtc });
            auditDeleted = del.ExecuteNonQuery();
        }

        tx.Commit();
        return new DbLogPurgeResult(chatDeleted, auditDeleted, archivePath);
    }

    /// <summary>
    /// Writes a compressed export of the given rows, verifies the file, and only then calls <paramref name="deleteAfterExport"/>.
    /// If the export throws, the delete callback is never invoked (no data loss).
    /// </summary>
    public static DbLogPurgeResult ExportBeforeDelete<TChat, TAudit>(
        string archiveDirectory,
        DateTime cutoffUtc,
        IReadOnlyList<TChat> chatRows,
        IReadOnlyList<TAudit> auditRows,
        Action deleteAfterExport,
        DateTimeOffset? utcNow = null)
    {
        // Empty input returns without writing a file or calling deleteAfterExport.
        if (chatRows.Count == 0 && auditRows.Count == 0)
            return new DbLogPurgeResult(0, 0, null);

        var archivePath = WriteCompressedExport(archiveDirectory, cutoffUtc, chatRows, auditRows, utcNow ?? DateTimeOffset.UtcNow);
        if (!File.Exists(archivePath) || new FileInfo(archivePath).Length == 0)
        {
            throw new IOException($"Aborting log delete: export archive was not written to {archivePath}.");
        }

        // The returned counts are the list sizes passed in, not anything reported by the callback.
        // An exception from the callback propagates after the archive is already written.
        deleteAfterExport();
        return new DbLogPurgeResult(chatRows.Count, auditRows.Count, archivePath);
    }

    /// <summary>Installs the process-wide log retention exporter.</summary>
    public static void RegisterExporter(string connectionString)
    {
        // Replaces whatever exporter was registered before.
        DbLogRetentionRegistry.Current = new PostgresExporter(connectionString);
    }

    private static string WriteCompressedExport(
        string archiveDirectory,
        DateTime cutoffUtc,
        object chatRows,
        object auditRows,
        DateTimeOffset utcNow)
    {
        Directory.CreateDirectory(archiveDirectory);
        // The file name is built from the Sydney-formatted stamp with dashes and colons removed
        // and spaces turned into dashes. Two exports producing the same stamp share one name, and
        // the later one replaces the earlier.
        var sydneyStamp = ControlOperations.FormatSydneyTime(utcNow);
        var safeStamp = sydneyStamp.Replace("-", "", StringComparison.Ordinal)
            .Replace(" ", "-", StringComparison.Ordinal)
            .Replace(":", "", StringComparison.Ordinal);
        var path = Path.Combine(archiveDirectory, "db-logs-" + safeStamp + ".json.gz");
        // Writing to a .tmp file and renaming afterwards means the final name only appears once
        // the compressed data is complete.
        var tempPath = path + ".tmp";

        var export = new
        {
            exportedAtUtc = utcNow.UtcDateTime,
            exportedAtSydney = sydneyStamp,
            cutoffUtc = DateTime.SpecifyKind(cutoffUtc, DateTimeKind.Utc),
            chatLog = chatRows,
            adminAuditEntry = auditRows
        };

        // FileMode.Create truncates any leftover .tmp file. The using block closes the gzip
        // stream, flushing its trailer and releasing the handle, before the move.
        using (var stream = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
        using (var gzip = new GZipStream(stream, CompressionLevel.Optimal))
        {
            JsonSerializer.Serialize(gzip, export, JsonOptions);
        }

        File.Move(tempPath, path, overwrite: true);
        return path;
    }

    /// <summary>
    /// The comparison against information_schema is exact, so the mixed-case name must match the
    /// quoted table name as stored.
    /// </summary>
    private static bool TableExists(NpgsqlConnection conn, string schema, string table)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = """
            SELECT EXISTS (
                SELECT 1
                FROM information_schema.tables
                WHERE table_schema = @s AND table_name = @t
            );
            """;
        cmd.Parameters.AddWithValue("s", schema);
        cmd.Parameters.AddWithValue("t", table);
        // The scalar arrives as a boxed bool, and the pattern treats null or any non-true result
        // as false.
        return cmd.ExecuteScalar() is true;
    }
}
