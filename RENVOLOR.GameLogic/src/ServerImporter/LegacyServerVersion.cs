namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>The version of the older server, as its files show it.</summary>
public enum LegacyServerVersion
{
    Unknown,
    Season6,
    Season9,
}

/// <summary>How imported accounts get a password, since the older server's passwords are not carried over.</summary>
public enum LegacyPasswordMigrationMode
{
    /// <summary>Each account gets a random reset token.</summary>
    RandomResetToken,

    /// <summary>Every account gets the temporary passphrase of the import options.</summary>
    TemporaryPassphrase,
}

/// <summary>Reads the accounts, characters, vaults and guilds of an older server's database.</summary>
public interface ILegacyDatabaseReader
{
    /// <summary>Reads the database the connection string names.</summary>
    Task<LegacyDatabaseSnapshot> ReadAsync(string connectionString, CancellationToken cancellationToken = default);
}
