/*
 * Stores arena points, ratings, event schedules, owed guild XP, online and licensed presence, and
 * whispers between worlds in PostgreSQL tables that several worlds read and write, told apart by
 * season and server id. Each public method gets a fresh connection from Open, which runs the
 * table-creation script once per instance before the first command, then runs one or a few
 * parameterised statements and disposes the connection. Multi-step writes (point accrual, presence
 * and licence publishing) run inside a transaction. The rest rely on single atomic statements such
 * as conditional updates, upserts, and UPDATE or DELETE with RETURNING. Presence, licence and
 * schedule rows count as live only while UpdatedUtc is recent, so publishers must call again
 * periodically.
 */
using System.Data;
using Npgsql;

namespace RENVOLOR.Persistence.EntityFramework;

/// <summary>
/// Shared Hero Arena + warfare + guild-XP account store: one set of tables in the PostgreSQL that
/// is already shared by every RENVOLOR world. Schema is self-creating.
/// </summary>
public sealed class PostgresArenaShared : IArenaShared
{
    /// <summary>
    /// Every statement uses IF NOT EXISTS, so the script can run again against a database that
    /// already has the tables. It creates tables only, inside the data schema, and does not create
    /// that schema. Adding a column here changes nothing for tables that already exist.
    /// </summary>
    private const string Schema = """
CREATE TABLE IF NOT EXISTS data."RenvolorArenaAccount" (
    "Login" text PRIMARY KEY,
    "Points" integer NOT NULL DEFAULT 0,
    "EarnedDay" text NOT NULL DEFAULT '',
    "EarnedToday" integer NOT NULL DEFAULT 0,
    "Rating" integer NULL);
CREATE TABLE IF NOT EXISTS data."RenvolorArenaSchedule" (
    "Kind" text PRIMARY KEY,
    "Days" text NOT NULL DEFAULT '',
    "Times" text NOT NULL DEFAULT '',
    "NextStartUtc" timestamp with time zone NULL,
    "UpdatedUtc" timestamp with time zone NOT NULL);
CREATE TABLE IF NOT EXISTS data."RenvolorArenaGuildXp" (
    "Reference" text PRIMARY KEY,
    "GuildId" uuid NOT NULL,
    "GuildName" text NOT NULL,
    "Xp" integer NOT NULL,
    "Reason" text NOT NULL DEFAULT '',
    "CreatedUtc" timestamp with time zone NOT NULL,
    "ClaimedUtc" timestamp with time zone NULL);
CREATE TABLE IF NOT EXISTS data."RenvolorOnlinePlayer" (
    "Login" text PRIMARY KEY,
    "Character" text NOT NULL,
    "Season" text NOT NULL,
    "ServerId" integer NOT NULL,
    "UpdatedUtc" timestamp with time zone NOT NULL);
CREATE TABLE IF NOT EXISTS data."RenvolorLicensedLogin" (
    "Login" text NOT NULL,
    "Season" text NOT NULL,
    "UpdatedUtc" timestamp with time zone NOT NULL,
    PRIMARY KEY ("Login", "Season"));
CREATE TABLE IF NOT EXISTS data."RenvolorCrossWhisper" (
    "Id" bigserial PRIMARY KEY,
    "From" text NOT NULL,
    "FromSeason" text NOT NULL,
    "ToSeason" text NOT NULL,
    "ToCharacter" text NOT NULL,
    "Text" text NOT NULL,
    "CreatedUtc" timestamp with time zone NOT NULL);
""";

    /// <summary>
    /// Each Open call builds a new connection from this string.
    /// </summary>
    private readonly string _connectionString;
    /// <summary>
    /// Set only after the schema script succeeds. If the script throws, the flag stays false and
    /// the next Open tries again.
    /// </summary>
    private bool _schemaReady;
    /// <summary>
    /// Lets only one thread run the schema script per instance. Threads that arrive later see
    /// _schemaReady set and skip it.
    /// </summary>
    private readonly object _schemaGate = new();
    /// <summary>
    /// Local copy of ratings, keyed case-insensitively. GetRating only adds or overwrites entries
    /// and never removes them, so a rating cleared in the database stays here.
    /// </summary>
    private readonly System.Collections.Concurrent.ConcurrentDictionary<string, int> _ratings = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Time of the last bulk rating refresh. MinValue makes the first GetRating call always reload.
    /// </summary>
    private DateTime _ratingsReadUtc = DateTime.MinValue;

    /// <summary>
    /// Only stores the connection string. Nothing touches the database until the first method call.
    /// </summary>
    public PostgresArenaShared(string connectionString)
    {
        _connectionString = connectionString;
    }

    /// <summary>
    /// Adds points up to a per-day cap and returns how many were actually credited. For example,
    /// with dailyCap 100, 80 already earned today and points 50, it credits 20 and records 100 as
    /// earned today. A dailyCap of zero or less means no cap.
    /// </summary>
    public int AddPoints(string login, int points, int dailyCap, string dayKey)
    {
        // Zero or negative grants return at once without creating an account row.
        if (points <= 0)
        {
            return 0;
        }

        using var connection = Open();
        using var tx = connection.BeginTransaction();

        // Creates an empty account first, so the locking SELECT below always finds exactly one row
        // and reader.Read needs no check.
        using (var ensure = new NpgsqlCommand(
                   "INSERT INTO data.\"RenvolorArenaAccount\" (\"Login\") VALUES (@login) ON CONFLICT (\"Login\") DO NOTHING",
                   connection, tx))
        {
            ensure.Parameters.AddWithValue("login", Key(login));
            ensure.ExecuteNonQuery();
        }

        string earnedDay;
        int earnedToday;
        // FOR UPDATE locks the row until commit. Two concurrent grants for the same login
        // therefore take turns and cannot both read the same EarnedToday and overshoot the cap.
        using (var read = new NpgsqlCommand(
                   "SELECT \"EarnedDay\", \"EarnedToday\" FROM data.\"RenvolorArenaAccount\" WHERE \"Login\" = @login FOR UPDATE",
                   connection, tx))
        {
            read.Parameters.AddWithValue("login", Key(login));
            // The reader is closed at the end of this block, before the UPDATE runs on the same
            // connection.
            using var reader = read.ExecuteReader();
            reader.Read();
            earnedDay = reader.GetString(0);
            earnedToday = reader.GetInt32(1);
        }

        // Any dayKey different from the stored one starts a new day, so callers must pass the same
        // format on every call. The comparison is exact and case-sensitive.
        if (!string.Equals(earnedDay, dayKey, StringComparison.Ordinal))
        {
            earnedToday = 0;
        }

        // Math.Max keeps the result at zero if EarnedToday already exceeds the cap, for example
        // after the cap was lowered. Without it, the result could go negative and take points
        // away.
        var added = dailyCap > 0 ? Math.Min(points, Math.Max(0, dailyCap - earnedToday)) : points;

        using (var update = new NpgsqlCommand(
                   "UPDATE data.\"RenvolorArenaAccount\" SET \"Points\" = \"Points\" + @added, \"EarnedDay\" = @day, \"EarnedToday\" = @earned WHERE \"Login\" = @login",
                   connection, tx))
        {
            update.Parameters.AddWithValue("login", Key(login));
            update.Parameters.AddWithValue("added", added);
            update.Parameters.AddWithValue("day", dayKey);
            // Stores the total after this grant, which counts toward the cap on later calls with
            // the same dayKey.
            update.Parameters.AddWithValue("earned", earnedToday + added);
            update.ExecuteNonQuery();
        }

        tx.Commit();
        return added;
    }

    /// <summary>
    /// Returns true only when the balance covered the cost and was reduced. A missing account or
    /// too small a balance updates no row and returns false. Zero or negative amounts succeed
    /// without touching the database.
    /// </summary>
    public bool TrySpendPoints(string login, int points)
    {
        if (points <= 0)
        {
            return true;
        }

        using var connection = Open();
        // The balance check and the deduction happen in one UPDATE. Two concurrent spends cannot
        // both pass the check and drive Points below zero.
        using var command = new NpgsqlCommand(
            "UPDATE data.\"RenvolorArenaAccount\" SET \"Points\" = \"Points\" - @points WHERE \"Login\" = @login AND \"Points\" >= @points",
            connection);
        command.Parameters.AddWithValue("login", Key(login));
        command.Parameters.AddWithValue("points", points);
        return command.ExecuteNonQuery() == 1;
    }

    public void RefundPoints(string login, int points)
    {
        if (points <= 0)
        {
            return;
        }

        using var connection = Open();
        // Upsert, so a refund to a login with no account row creates the row holding exactly the
        // refunded points.
        using var command = new NpgsqlCommand(
            "INSERT INTO data.\"RenvolorArenaAccount\" (\"Login\", \"Points\") VALUES (@login, @points)\n" +
            "ON CONFLICT (\"Login\") DO UPDATE SET \"Points\" = data.\"RenvolorArenaAccount\".\"Points\" + @points",
            connection);
        command.Parameters.AddWithValue("login", Key(login));
        command.Parameters.AddWithValue("points", points);
        command.ExecuteNonQuery();
    }

    public int GetPoints(string login)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "SELECT \"Points\" FROM data.\"RenvolorArenaAccount\" WHERE \"Login\" = @login", connection);
        command.Parameters.AddWithValue("login", Key(login));
        // ExecuteScalar yields no int when the login has no row, which reports as 0.
        return command.ExecuteScalar() is int points ? points : 0;
    }

    public void SetRating(string login, int rating)
    {
        using var connection = Open();
        // Upsert, so setting a rating can create an account row with zero points.
        using var command = new NpgsqlCommand(
            "INSERT INTO data.\"RenvolorArenaAccount\" (\"Login\", \"Rating\") VALUES (@login, @rating)\n" +
            "ON CONFLICT (\"Login\") DO UPDATE SET \"Rating\" = @rating",
            connection);
        command.Parameters.AddWithValue("login", Key(login));
        command.Parameters.AddWithValue("rating", rating);
        command.ExecuteNonQuery();
        // Updates the local map at once, so this instance sees its own write without waiting for
        // the next refresh.
        _ratings[Key(login)] = rating;
    }

    public int? GetRating(string login)
    {
        // Ratings read infrequently (group formation, within-level balancing); a short-lived local
        // map keeps those reads off the PostgreSQL path without going stale for long.
        if (DateTime.UtcNow - _ratingsReadUtc > TimeSpan.FromMinutes(1))
        {
            // The timestamp is set before the query. A failing database is then tried at most once
            // a minute instead of on every call.
            _ratingsReadUtc = DateTime.UtcNow;
            try
            {
                using var connection = Open();
                using var command = new NpgsqlCommand(
                    "SELECT \"Login\", \"Rating\" FROM data.\"RenvolorArenaAccount\" WHERE \"Rating\" IS NOT NULL", connection);
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Overwrites entries row by row and never clears the map. Logins whose rating
                    // became NULL keep their last cached value.
                    _ratings[reader.GetString(0)] = reader.GetInt32(1);
                }
            }
            catch (NpgsqlException)
            {
                // A glance at another world's rating is best effort.
            }
        }

        // Null means no rating has been seen for this login, either in the last refresh or through
        // SetRating on this instance.
        return _ratings.TryGetValue(Key(login), out var rating) ? rating : null;
    }

    /// <summary>
    /// One row per kind: each publish replaces the days, times and next start for that kind and
    /// refreshes UpdatedUtc, which keeps the entry visible to Schedules.
    /// </summary>
    public void PublishSchedule(string kind, string days, string times, DateTime? nextStartUtc)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "INSERT INTO data.\"RenvolorArenaSchedule\" (\"Kind\", \"Days\", \"Times\", \"NextStartUtc\", \"UpdatedUtc\") VALUES (@kind, @days, @times, @next, @now)\n" +
            "ON CONFLICT (\"Kind\") DO UPDATE SET \"Days\" = @days, \"Times\" = @times, \"NextStartUtc\" = @next, \"UpdatedUtc\" = @now",
            connection);
        command.Parameters.AddWithValue("kind", kind);
        command.Parameters.AddWithValue("days", days);
        command.Parameters.AddWithValue("times", times);
        // SpecifyKind only relabels the value as UTC and does not convert it, so callers must pass
        // a time that is already UTC. Null is stored as SQL NULL.
        command.Parameters.AddWithValue("next", nextStartUtc.HasValue ? DateTime.SpecifyKind(nextStartUtc.Value, DateTimeKind.Utc) : DBNull.Value);
        command.Parameters.AddWithValue("now", DateTime.UtcNow);
        command.ExecuteNonQuery();
    }

    public IReadOnlyList<ArenaScheduleEntry> Schedules()
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "SELECT \"Kind\", \"Days\", \"Times\", \"NextStartUtc\", \"UpdatedUtc\" FROM data.\"RenvolorArenaSchedule\" WHERE \"UpdatedUtc\" > @since",
            connection);
        // Only schedules republished within the last 10 minutes are returned, so a world that
        // stops publishing drops out of the list.
        command.Parameters.AddWithValue("since", DateTime.UtcNow.AddMinutes(-10));
        using var reader = command.ExecuteReader();
        var result = new List<ArenaScheduleEntry>();
        while (reader.Read())
        {
            result.Add(new ArenaScheduleEntry(
                reader.GetString(0),
                reader.GetString(1),
                reader.GetString(2),
                reader.IsDBNull(3) ? null : DateTime.SpecifyKind(reader.GetDateTime(3), DateTimeKind.Utc),
                DateTime.SpecifyKind(reader.GetDateTime(4), DateTimeKind.Utc)));
        }

        return result;
    }

    /// <summary>
    /// Records XP owed to a guild. Reference is the idempotency key: a second call with the same
    /// reference is silently ignored, even if its guild or XP differ.
    /// </summary>
    public void OweGuildXp(string reference, Guid guildId, string guildName, int xp, string reason)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "INSERT INTO data.\"RenvolorArenaGuildXp\" (\"Reference\", \"GuildId\", \"GuildName\", \"Xp\", \"Reason\", \"CreatedUtc\")\n" +
            "VALUES (@reference, @guild, @name, @xp, @reason, @now) ON CONFLICT (\"Reference\") DO NOTHING",
            connection);
        command.Parameters.AddWithValue("reference", reference);
        command.Parameters.AddWithValue("guild", guildId);
        command.Parameters.AddWithValue("name", guildName);
        command.Parameters.AddWithValue("xp", xp);
        command.Parameters.AddWithValue("reason", reason);
        command.Parameters.AddWithValue("now", DateTime.UtcNow);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Claims up to max of the oldest unclaimed rows by stamping ClaimedUtc, and returns them.
    /// Claimed rows stay in the table but are never returned again. Because the statement commits
    /// on its own, rows count as claimed even if the caller then fails to apply them.
    /// </summary>
    public IReadOnlyList<(string Reference, Guid GuildId, string GuildName, int Xp, string Reason)> ClaimGuildXp(int max)
    {
        using var connection = Open();
        // SKIP LOCKED makes concurrent claimers pass over rows another claimer is taking, so each
        // row goes to only one caller.
        using var command = new NpgsqlCommand(
            "UPDATE data.\"RenvolorArenaGuildXp\" SET \"ClaimedUtc\" = @now\n" +
            "WHERE \"Reference\" IN (SELECT \"Reference\" FROM data.\"RenvolorArenaGuildXp\" WHERE \"ClaimedUtc\" IS NULL ORDER BY \"CreatedUtc\" LIMIT @max FOR UPDATE SKIP LOCKED)\n" +
            "RETURNING \"Reference\", \"GuildId\", \"GuildName\", \"Xp\", \"Reason\"",
            connection);
        command.Parameters.AddWithValue("now", DateTime.UtcNow);
        command.Parameters.AddWithValue("max", max);
        using var reader = command.ExecuteReader();
        var result = new List<(string, Guid, string, int, string)>();
        while (reader.Read())
        {
            result.Add((reader.GetString(0), reader.GetGuid(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4)));
        }

        return result;
    }

    /// <summary>
    /// Replaces this server's part of the online list. Every listed login is upserted with the same
    /// timestamp, then this season and server's rows carrying an older timestamp are deleted. An
    /// empty list therefore clears every row for the server.
    /// </summary>
    public void PublishOnline(string season, int serverId, IReadOnlyList<(string Login, string Character)> online)
    {
        using var connection = Open();
        using var tx = connection.BeginTransaction();
        // One shared value is needed: the sweep keeps exactly the rows written with this now.
        // Taking a fresh time per row would let the sweep delete rows this call just wrote.
        var now = DateTime.UtcNow;
        foreach (var (login, character) in online)
        {
            using var command = new NpgsqlCommand(
                "INSERT INTO data.\"RenvolorOnlinePlayer\" (\"Login\", \"Character\", \"Season\", \"ServerId\", \"UpdatedUtc\") VALUES (@login, @character, @season, @server, @now)\n" +
                "ON CONFLICT (\"Login\") DO UPDATE SET \"Character\" = @character, \"Season\" = @season, \"ServerId\" = @server, \"UpdatedUtc\" = @now",
                connection, tx);
            // Same normalisation as Key, so rows written here match lookups made through the other
            // methods.
            command.Parameters.AddWithValue("login", login.Trim().ToLowerInvariant());
            command.Parameters.AddWithValue("character", character);
            command.Parameters.AddWithValue("season", season);
            command.Parameters.AddWithValue("server", serverId);
            command.Parameters.AddWithValue("now", now);
            command.ExecuteNonQuery();
        }

        using (var sweep = new NpgsqlCommand(
                   "DELETE FROM data.\"RenvolorOnlinePlayer\" WHERE \"Season\" = @season AND \"ServerId\" = @server AND \"UpdatedUtc\" < @now",
                   connection, tx))
        {
            sweep.Parameters.AddWithValue("season", season);
            sweep.Parameters.AddWithValue("server", serverId);
            sweep.Parameters.AddWithValue("now", now);
            sweep.ExecuteNonQuery();
        }

        tx.Commit();
    }

    /// <summary>
    /// Same upsert-then-sweep pattern as PublishOnline, scoped to a season only. Logins missing
    /// from the collection lose their licence row for this season, and an empty collection clears
    /// the season.
    /// </summary>
    public void PublishLicensed(string season, IReadOnlyCollection<string> logins)
    {
        using var connection = Open();
        using var tx = connection.BeginTransaction();
        var now = DateTime.UtcNow;
        foreach (var login in logins)
        {
            using var command = new NpgsqlCommand(
                "INSERT INTO data.\"RenvolorLicensedLogin\" (\"Login\", \"Season\", \"UpdatedUtc\") VALUES (@login, @season, @now)\n" +
                "ON CONFLICT (\"Login\", \"Season\") DO UPDATE SET \"UpdatedUtc\" = @now",
                connection, tx);
            command.Parameters.AddWithValue("login", login.Trim().ToLowerInvariant());
            command.Parameters.AddWithValue("season", season);
            command.Parameters.AddWithValue("now", now);
            command.ExecuteNonQuery();
        }

        using (var sweep = new NpgsqlCommand(
                   "DELETE FROM data.\"RenvolorLicensedLogin\" WHERE \"Season\" = @season AND \"UpdatedUtc\" < @now",
                   connection, tx))
        {
            sweep.Parameters.AddWithValue("season", season);
            sweep.Parameters.AddWithValue("now", now);
            sweep.ExecuteNonQuery();
        }

        tx.Commit();
    }

    /// <summary>
    /// Logins licensed in any other season whose row was refreshed within the last 2 minutes.
    /// DISTINCT collapses a login licensed in several other seasons into one entry.
    /// </summary>
    public IReadOnlyList<string> LicensedElsewhere(string season)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "SELECT DISTINCT \"Login\" FROM data.\"RenvolorLicensedLogin\" WHERE \"Season\" <> @season AND \"UpdatedUtc\" > @since",
            connection);
        command.Parameters.AddWithValue("season", season);
        command.Parameters.AddWithValue("since", DateTime.UtcNow.AddMinutes(-2));
        using var reader = command.ExecuteReader();
        var result = new List<string>();
        while (reader.Read())
        {
            result.Add(reader.GetString(0));
        }

        return result;
    }

    /// <summary>
    /// Players shown online by other seasons within the last 2 minutes. Login is the table key, so
    /// each login appears at most once.
    /// </summary>
    public IReadOnlyList<OnlinePresence> OnlineElsewhere(string season)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "SELECT \"Login\", \"Character\", \"Season\", \"ServerId\" FROM data.\"RenvolorOnlinePlayer\" WHERE \"Season\" <> @season AND \"UpdatedUtc\" > @since",
            connection);
        command.Parameters.AddWithValue("season", season);
        command.Parameters.AddWithValue("since", DateTime.UtcNow.AddMinutes(-2));
        using var reader = command.ExecuteReader();
        var result = new List<OnlinePresence>();
        while (reader.Read())
        {
            result.Add(new OnlinePresence(reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetInt32(3)));
        }

        return result;
    }

    /// <summary>
    /// Queues a whisper for another season to pick up with TakeCrossWhispers. Nothing checks that
    /// the target character exists or is online.
    /// </summary>
    public void SendCrossWhisper(string from, string fromSeason, string toSeason, string toCharacter, string text)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "INSERT INTO data.\"RenvolorCrossWhisper\" (\"From\", \"FromSeason\", \"ToSeason\", \"ToCharacter\", \"Text\", \"CreatedUtc\") VALUES (@from, @fromSeason, @toSeason, @to, @text, @now)",
            connection);
        command.Parameters.AddWithValue("from", from);
        command.Parameters.AddWithValue("fromSeason", fromSeason);
        command.Parameters.AddWithValue("toSeason", toSeason);
        command.Parameters.AddWithValue("to", toCharacter);
        command.Parameters.AddWithValue("text", text);
        command.Parameters.AddWithValue("now", DateTime.UtcNow);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Removes every whisper queued for this season in one statement and returns only the fresh
    /// ones. Delivery is at most once: deleted rows are gone even if the caller fails to hand them
    /// out.
    /// </summary>
    public IReadOnlyList<CrossWhisper> TakeCrossWhispers(string season)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "DELETE FROM data.\"RenvolorCrossWhisper\" WHERE \"ToSeason\" = @season\nRETURNING \"Id\", \"From\", \"FromSeason\", \"ToCharacter\", \"Text\", \"CreatedUtc\"",
            connection);
        command.Parameters.AddWithValue("season", season);
        using var reader = command.ExecuteReader();
        var result = new List<CrossWhisper>();
        // Whispers older than 5 minutes are deleted along with the rest by the statement above,
        // but left out of the result.
        var stale = DateTime.UtcNow.AddMinutes(-5);
        while (reader.Read())
        {
            // A whisper nobody picked up in time is dropped rather than delivered late.
            if (DateTime.SpecifyKind(reader.GetDateTime(5), DateTimeKind.Utc) > stale)
            {
                result.Add(new CrossWhisper(reader.GetInt64(0), reader.GetString(1), reader.GetString(2), reader.GetString(3), reader.GetString(4)));
            }
        }

        return result;
    }

    /// <summary>
    /// Looks up a guild for the login through this database's account, character and
    /// guild-membership tables, matching the login name case-insensitively. A login whose
    /// characters are in several guilds gets the membership with the highest Status, with guild
    /// name breaking ties. Null means none of its characters is in a guild.
    /// </summary>
    public (Guid GuildId, string GuildName)? GuildOf(string login)
    {
        using var connection = Open();
        using var command = new NpgsqlCommand(
            "SELECT g.\"Id\", g.\"Name\" FROM data.\"GuildMember\" m\n" +
            "JOIN guild.\"Guild\" g ON g.\"Id\" = m.\"GuildId\"\n" +
            "JOIN data.\"Character\" c ON c.\"Id\" = m.\"Id\"\n" +
            "JOIN data.\"Account\" a ON a.\"Id\" = c.\"AccountId\"\n" +
            "WHERE lower(a.\"LoginName\") = lower(@login)\n" +
            "ORDER BY m.\"Status\" DESC, g.\"Name\"\nLIMIT 1",
            connection);
        command.Parameters.AddWithValue("login", login.Trim());
        using var reader = command.ExecuteReader();
        return reader.Read() ? (reader.GetGuid(0), reader.GetString(1)) : null;
    }

    /// <summary>
    /// Canonical account key: "  Hero " and "HERO" both become "hero". Invariant culture keeps the
    /// result the same whatever the server's locale.
    /// </summary>
    private static string Key(string login) => login.Trim().ToLowerInvariant();

    /// <summary>
    /// Returns an open connection that the caller owns and must dispose. The first successful call
    /// on an instance also creates the tables before returning.
    /// </summary>
    private NpgsqlConnection Open()
    {
        var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        if (!_schemaReady)
        {
            lock (_schemaGate)
            {
                // Checked again inside the lock, because another thread may have finished the
                // script while this one waited.
                if (!_schemaReady)
                {
                    // Runs on the connection just opened, so the caller's first command already
                    // sees the tables.
                    using var ensure = new NpgsqlCommand(Schema, connection);
                    ensure.ExecuteNonQuery();
                    _schemaReady = true;
                }
            }
        }

        return connection;
    }
}
