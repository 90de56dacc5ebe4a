/*
 * Reads a legacy SQL Server game database into a LegacyDatabaseSnapshot. It writes a PowerShell
 * script to a temp file and runs it, passing the connection string through an environment
 * variable, then parses the compact JSON the script prints. The script maps five tables to objects
 * whose camelCase keys bind to the private Raw classes. ReadAsync deserializes that output into
 * RawSnapshot, drops rows missing key text, trims strings, clamps numbers and decodes base64 blobs
 * into the snapshot's row types. Once the script has been written, a finally block deletes it
 * whether the run and parsing succeed or throw.
 */
using System.Diagnostics;
using System.Text.Json;

namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class MssqlLegacyDatabaseReader : ILegacyDatabaseReader
{
    /// <summary>
    /// Shared by the single Deserialize call; case-insensitive matching is what lets the script's
    /// keys such as loginName or guildMembers bind to LoginName or GuildMembers.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Mirrors the top-level JSON object the script prints; a list is null when its key is missing
    /// or null, and ReadAsync substitutes an empty list in that case.
    /// </summary>
    private sealed class RawSnapshot
    {
        public List<RawAccount> Accounts { get; set; }
        public List<RawCharacter> Characters { get; set; }
        public List<RawVault> Vaults { get; set; }
        public List<RawGuild> Guilds { get; set; }
        public List<RawGuildMember> GuildMembers { get; set; }
    }

    /// <summary>
    /// One MEMB_INFO row after the script's mapping: a null mail_addr arrives as an empty string,
    /// and IsBanned is true only when bloc_code, read as a string, equals 1, with null giving
    /// false.
    /// </summary>
    private sealed class RawAccount
    {
        public string LoginName { get; set; }
        public string Email { get; set; }
        public bool IsBanned { get; set; }
    }

    /// <summary>
    /// One Character row; Agility is filled from the Dexterity column. Nullable columns arrive
    /// already substituted, as 0 for leadership, money and map number and 125 for each map
    /// position, and InventoryBase64 is empty when Inventory is null.
    /// </summary>
    private sealed class RawCharacter
    {
        public string AccountId { get; set; }
        public string Name { get; set; }
        public int ClassNumber { get; set; }
        public int Level { get; set; }
        public int LevelUpPoints { get; set; }
        public long Experience { get; set; }
        public int Strength { get; set; }
        public int Agility { get; set; }
        public int Vitality { get; set; }
        public int Energy { get; set; }
        public int Leadership { get; set; }
        public int Money { get; set; }
        public int MapNumber { get; set; }
        public int MapPosX { get; set; }
        public int MapPosY { get; set; }
        public string InventoryBase64 { get; set; }
    }

    /// <summary>
    /// One warehouse row; ItemsBase64 holds the Items bytes encoded by the script, or an empty
    /// string when the column is null, and a null Money arrives as 0.
    /// </summary>
    private sealed class RawVault
    {
        public string AccountId { get; set; }
        public int Money { get; set; }
        public string ItemsBase64 { get; set; }
    }

    /// <summary>
    /// One Guild row; LogoBase64 carries the G_Mark bytes, and null master, notice or score arrive
    /// as empty strings or 0.
    /// </summary>
    private sealed class RawGuild
    {
        public string Name { get; set; }
        public string MasterName { get; set; }
        public int Score { get; set; }
        public string Notice { get; set; }
        public string LogoBase64 { get; set; }
    }

    /// <summary>
    /// One GuildMember row; Status comes from G_Status and is 0 when that column is null.
    /// </summary>
    private sealed class RawGuildMember
    {
        public string GuildName { get; set; }
        public string CharacterName { get; set; }
        public int Status { get; set; }
    }

    /// <summary>
    /// Throws ArgumentException for blank input and PlatformNotSupportedException off Windows
    /// before any file is written. It throws InvalidOperationException with the trimmed stderr text
    /// when PowerShell exits non-zero, and output that is not valid JSON surfaces as the
    /// serializer's JsonException.
    /// </summary>
    public async Task<LegacyDatabaseSnapshot> ReadAsync(string connectionString, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(connectionString))
            throw new ArgumentException("Connection string cannot be empty.", nameof(connectionString));
        // The script runs under powershell.exe and loads System.Data.SqlClient, so on other
        // platforms the call stops here, before a temp file is created.
        if (!OperatingSystem.IsWindows())
            throw new PlatformNotSupportedException("Direct local MSSQL migration requires Windows with .NET Framework System.Data.SqlClient.");

        // A new GUID in N format, 32 hex digits without dashes, gives each call its own file, so
        // concurrent reads do not overwrite each other's script.
        var scriptPath = Path.Combine(Path.GetTempPath(), $"renvolor-sql-read-{Guid.NewGuid():N}.ps1");

        // Each table is read in its own try/catch, so a missing table or failed query yields an
        // empty list while the other tables still load. A failed Character read is rethrown
        // instead, so the script exits non-zero. In Read-Rows, "return ,$list" stops
        // PowerShell from unrolling the array, so even a one-row result serializes as a JSON
        // array.
        await File.WriteAllTextAsync(scriptPath, """
$ErrorActionPreference = 'Stop'
Add-Type -AssemblyName System.Data
$conn = New-Object System.Data.SqlClient.SqlConnection($env:RENVOLOR_LEGACY_SQL_CS)
$conn.Open()
try {
    function Read-Rows($sql, $mapper) {
        $cmd = $conn.CreateCommand()
        $cmd.CommandTimeout = 15
        $cmd.CommandText = $sql
        $reader = $cmd.ExecuteReader()
        $list = @()
        try {
            while ($reader.Read()) {
                $list += (& $mapper $reader)
            }
        } finally {
            $reader.Dispose()
        }
        return ,$list
    }

    $accounts = @()
    try {
        $accounts = Read-Rows "SELECT memb___id, mail_addr, bloc_code FROM MEMB_INFO" {
            param($r)
            [pscustomobject]@{
                loginName = [string]$r["memb___id"]
                email = if ($r["mail_addr"] -is [DBNull]) { "" } else { [string]$r["mail_addr"] }
                isBanned = if ($r["bloc_code"] -is [DBNull]) { $false } else { [string]$r["bloc_code"] -eq "1" }
            }
        }
    } catch {}

    $chars = @()
    try {
        $chars = Read-Rows "SELECT AccountID, Name, Class, cLevel, LevelUpPoint, Experience, Strength, Dexterity, Vitality, Energy, Leadership, Money, MapNumber, MapPosX, MapPosY, Inventory FROM [Character]" {
            param($r)
            $inv = if ($r["Inventory"] -is [DBNull]) { "" } else { [Convert]::ToBase64String([byte[]]$r["Inventory"]) }
            [pscustomobject]@{
                accountId = [string]$r["AccountID"]
                name = [string]$r["Name"]
                classNumber = [int]$r["Class"]
                level = [int]$r["cLevel"]
                levelUpPoints = [int]$r["LevelUpPoint"]
                experience = [long]$r["Experience"]
                strength = [int]$r["Strength"]
                agility = [int]$r["Dexterity"]
                vitality = [int]$r["Vitality"]
                energy = [int]$r["Energy"]
                leadership = if ($r["Leadership"] -is [DBNull]) { 0 } else { [int]$r["Leadership"] }
                money = if ($r["Money"] -is [DBNull]) { 0 } else { [int]$r["Money"] }
                mapNumber = if ($r["MapNumber"] -is [DBNull]) { 0 } else { [int]$r["MapNumber"] }
                mapPosX = if ($r["MapPosX"] -is [DBNull]) { 125 } else { [int]$r["MapPosX"] }
                mapPosY = if ($r["MapPosY"] -is [DBNull]) { 125 } else { [int]$r["MapPosY"] }
                inventoryBase64 = $inv
            }
        }
    } catch { throw }

    $vaults = @()
    try {
        $vaults = Read-Rows "SELECT AccountID, Money, Items FROM warehouse" {
            param($r)
            $items = if ($r["Items"] -is [DBNull]) { "" } else { [Convert]::ToBase64String([byte[]]$r["Items"]) }
            [pscustomobject]@{
                accountId = [string]$r["AccountID"]
                money = if ($r["Money"] -is [DBNull]) { 0 } else { [int]$r["Money"] }
                itemsBase64 = $items
            }
        }
    } catch {}

    $guilds = @()
    try {
        $guilds = Read-Rows "SELECT G_Name, G_Master, G_Score, G_Notice, G_Mark FROM Guild" {
            param($r)
            $mark = if ($r["G_Mark"] -is [DBNull]) { "" } else { [Convert]::ToBase64String([byte[]]$r["G_Mark"]) }
            [pscustomobject]@{
                name = [string]$r["G_Name"]
                masterName = if ($r["G_Master"] -is [DBNull]) { "" } else { [string]$r["G_Master"] }
                score = if ($r["G_Score"] -is [DBNull]) { 0 } else { [int]$r["G_Score"] }
                notice = if ($r["G_Notice"] -is [DBNull]) { "" } else { [string]$r["G_Notice"] }
                logoBase64 = $mark
            }
        }
    } catch {}

    $members = @()
    try {
        $members = Read-Rows "SELECT G_Name, Name, G_Status FROM GuildMember" {
            param($r)
            [pscustomobject]@{
                guildName = [string]$r["G_Name"]
                characterName = [string]$r["Name"]
                status = if ($r["G_Status"] -is [DBNull]) { 0 } else { [int]$r["G_Status"] }
            }
        }
    } catch {}

    [pscustomobject]@{
        accounts = $accounts
        characters = $chars
        vaults = $vaults
        guilds = $guilds
        guildMembers = $members
    } | ConvertTo-Json -Depth 6 -Compress
} finally {
    $conn.Dispose()
}
""", cancellationToken).ConfigureAwait(false);

        try
        {
            // Stream redirection only works with UseShellExecute set to false.
            var startInfo = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            // ArgumentList quotes each entry on its own, so a temp path containing spaces still
            // reaches -File as one argument; Bypass lets the freshly written script run regardless
            // of the machine's execution policy.
            startInfo.ArgumentList.Add("-NoProfile");
            startInfo.ArgumentList.Add("-NonInteractive");
            startInfo.ArgumentList.Add("-ExecutionPolicy");
            startInfo.ArgumentList.Add("Bypass");
            startInfo.ArgumentList.Add("-File");
            startInfo.ArgumentList.Add(scriptPath);
            // The connection string reaches only the child's environment, where the script reads
            // it as $env:RENVOLOR_LEGACY_SQL_CS, so it never appears in the command line or in the
            // file on disk.
            startInfo.Environment["RENVOLOR_LEGACY_SQL_CS"] = connectionString;

            using var process = Process.Start(startInfo) ?? throw new InvalidOperationException("Could not start local PowerShell SQL reader.");
            // Both pipes are drained before waiting for exit; waiting first could stall if the
            // child filled an output pipe and blocked on writing to it.
            var stdoutTask = process.StandardOutput.ReadToEndAsync(cancellationToken);
            var stderrTask = process.StandardError.ReadToEndAsync(cancellationToken);
            await process.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
            var stdout = await stdoutTask.ConfigureAwait(false);
            var stderr = await stderrTask.ConfigureAwait(false);
            // Any terminating error, such as a failed connection or a failed Character read, ends
            // the script non-zero because ErrorActionPreference is Stop, and it is reported here.
            if (process.ExitCode != 0) throw new InvalidOperationException("MSSQL query failed: " + stderr.Trim());
            // Blank output yields an empty snapshot instead of a deserialization error.
            if (string.IsNullOrWhiteSpace(stdout)) return new LegacyDatabaseSnapshot();

            // A literal JSON null yields a RawSnapshot whose lists are all null, which the loops
            // below treat as empty.
            var raw = JsonSerializer.Deserialize<RawSnapshot>(stdout, JsonOptions) ?? new RawSnapshot();
            var snap = new LegacyDatabaseSnapshot();
            foreach (var a in raw.Accounts ?? new List<RawAccount>())
            {
                // Accounts without a login name are dropped; kept ones are trimmed, and a null
                // email becomes an empty string.
                if (string.IsNullOrWhiteSpace(a.LoginName)) continue;
                snap.Accounts.Add(new LegacyAccountRow { LoginName = a.LoginName.Trim(), Email = a.Email?.Trim() ?? string.Empty, IsBanned = a.IsBanned });
            }
            foreach (var c in raw.Characters ?? new List<RawCharacter>())
            {
                // Rows lacking an account or a name are skipped. Numbers are forced into range for
                // the target types: a ClassNumber of 300 clamps to 255, a Level of 0 or -5 becomes
                // 1, and negative stats, experience or money become 0.
                if (string.IsNullOrWhiteSpace(c.AccountId) || string.IsNullOrWhiteSpace(c.Name)) continue;
                snap.Characters.Add(new LegacyCharacterRow
                {
                    AccountId = c.AccountId.Trim(),
                    Name = c.Name.Trim(),
                    ClassNumber = (byte)Math.Clamp(c.ClassNumber, 0, 255),
                    Level = Math.Max(1, c.Level),
                    LevelUpPoints = Math.Max(0, c.LevelUpPoints),
                    Experience = Math.Max(0L, c.Experience),
                    Strength = Math.Max(0, c.Strength),
                    Agility = Math.Max(0, c.Agility),
                    Vitality = Math.Max(0, c.Vitality),
                    Energy = Math.Max(0, c.Energy),
                    Leadership = Math.Max(0, c.Leadership),
                    Money = Math.Max(0, c.Money),
                    MapNumber = (short)Math.Max(0, c.MapNumber),
                    MapPosX = (byte)Math.Clamp(c.MapPosX, 0, 255),
                    MapPosY = (byte)Math.Clamp(c.MapPosY, 0, 255),
                    InventoryBlob = DecodeBase64(c.InventoryBase64)
                });
            }
            foreach (var v in raw.Vaults ?? new List<RawVault>())
            {
                // Vaults with a blank account are skipped; negative money becomes 0, and an items
                // string that fails to decode becomes an empty array.
                if (string.IsNullOrWhiteSpace(v.AccountId)) continue;
                snap.Vaults.Add(new LegacyVaultRow { AccountId = v.AccountId.Trim(), Money = Math.Max(0, v.Money), ItemsBlob = DecodeBase64(v.ItemsBase64) });
            }
            foreach (var g in raw.Guilds ?? new List<RawGuild>())
            {
                // Unnamed guilds are skipped; a null master or notice becomes an empty string, and
                // a negative score becomes 0.
                if (string.IsNullOrWhiteSpace(g.Name)) continue;
                snap.Guilds.Add(new LegacyGuildRow { Name = g.Name.Trim(), MasterName = g.MasterName?.Trim() ?? string.Empty, Score = Math.Max(0, g.Score), Notice = g.Notice?.Trim() ?? string.Empty, Logo = DecodeBase64(g.LogoBase64) });
            }
            foreach (var m in raw.GuildMembers ?? new List<RawGuildMember>())
            {
                // Members need both a guild and a character name; a Status outside 0 to 255 is
                // clamped, so -1 becomes 0.
                if (string.IsNullOrWhiteSpace(m.GuildName) || string.IsNullOrWhiteSpace(m.CharacterName)) continue;
                snap.GuildMembers.Add(new LegacyGuildMemberRow { GuildName = m.GuildName.Trim(), CharacterName = m.CharacterName.Trim(), Status = (byte)Math.Clamp(m.Status, 0, 255) });
            }
            return snap;
        }
        finally
        {
            // Runs whether the process failed, the wait was cancelled or parsing threw, so the
            // temp script does not remain on disk.
            if (File.Exists(scriptPath)) File.Delete(scriptPath);
        }
    }

    /// <summary>
    /// Null or blank text returns an empty array without attempting to decode it.
    /// </summary>
    private static byte[] DecodeBase64(string text) => string.IsNullOrWhiteSpace(text) ? Array.Empty<byte>() : TryDecode(text);

    /// <summary>
    /// Malformed base64, such as stray characters or a length that is not a multiple of four,
    /// returns an empty array, so one bad blob does not abort the whole import.
    /// </summary>
    private static byte[] TryDecode(string text)
    {
        try { return Convert.FromBase64String(text); }
        catch (FormatException) { return Array.Empty<byte>(); }
    }
}
