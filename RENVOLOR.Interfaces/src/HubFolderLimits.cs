using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace RENVOLOR.Interfaces;

/// <summary>
/// What the bundle hub last asked of the folders, so the instances it restarts behave the same.
/// </summary>
public sealed class HubFolderLimits
{
    /// <summary>
    /// How long the setting outlives the hub that wrote it, so a restart of either side keeps
    /// the instances on the folders they are watching.
    /// </summary>
    public const int KeepDays = 14;

    public const string StateFileName = "developer-hub.json";
    /// <summary>
    /// The key under which the setting sits in the shared state file, next to whatever else the
    /// file holds.
    /// </summary>
    public const string StatePropertyName = "FolderLimits";

    /// <summary>
    /// Whether the folder limits are to be enforced.
    /// </summary>
    public bool Enforce { get; set; }

    /// <summary>When the hub's request was received.</summary>
    public DateTime ReceivedUtc { get; set; }

    // Lets a test hold the state open while a second instance runs its own save against
    // the same file, to see that one save does not take another's out.
    internal static Action? AfterReadForTests { get; set; }

    /// <summary>
    /// Whether an external program, started with these folders, reported it could limit them.
    /// True only when it said so.
    /// </summary>
    public static bool EnforceOf(JsonNode? answer) =>
        answer is JsonObject root
        && root["limits"] is JsonObject limits
        && limits["enforce"] is JsonValue enforce
        && enforce.GetValueKind() == JsonValueKind.True;

    /// <summary>
    /// Same rule as the JsonNode overload: only a JSON true counts, so "true" as a string or 1
    /// gives false.
    /// </summary>
    public static bool EnforceOf(JsonElement answer) =>
        answer.ValueKind == JsonValueKind.Object
        && answer.TryGetProperty("limits", out var limits)
        && limits.ValueKind == JsonValueKind.Object
        && limits.TryGetProperty("enforce", out var enforce)
        && enforce.ValueKind == JsonValueKind.True;

    /// <summary>
    /// Whether these limits still apply: enforced, no older than <see cref="KeepDays" /> and no
    /// more than a day ahead of <paramref name="nowUtc" />.
    /// </summary>
    public static bool IsActive(HubFolderLimits? limits, DateTime nowUtc)
    {
        if (limits is null || !limits.Enforce)
            return false;

        if (nowUtc - limits.ReceivedUtc > TimeSpan.FromDays(KeepDays))
            return false;

        // Allows up to a day of clock difference. A stamp further ahead is ignored, so a wrong
        // clock cannot keep the setting alive past KeepDays.
        return limits.ReceivedUtc - nowUtc <= TimeSpan.FromDays(1);
    }

    /// <summary>
    /// Writes what the hub last asked into the state file, reading what is there first so the
    /// rest of the state is kept. False when it could not be written, which the caller reports
    /// as something the instances will not remember.
    /// </summary>
    public static bool Remember(string stateFile, bool enforce, DateTime nowUtc)
    {
        try
        {
            // One hub, restarting several instances in a row, saves over the file each time:
            // without holding it, the second read could overtake the first write and put the
            // first instance's old answer back.
            using var held = SharedStateFile.Lock(stateFile);

            JsonObject state;
            try
            {
                // A missing file, text that is not a JSON object, or unreadable JSON each start
                // from an empty object, so the other state is dropped.
                state = (File.Exists(stateFile)
                    ? JsonNode.Parse(File.ReadAllText(stateFile))
                    : null) as JsonObject
                    ?? new JsonObject();
            }
            catch (JsonException)
            {
                state = new JsonObject();
            }

            // Runs while the lock is still held, between the read and the write.
            AfterReadForTests?.Invoke();

            state[StatePropertyName] = new JsonObject
            {
                ["Enforce"] = enforce,
                ["ReceivedUtc"] = DateTime.SpecifyKind(nowUtc, DateTimeKind.Utc)
            };

            SharedStateFile.Replace(stateFile, state.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            return true;
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException)
        {
            // Only IO and access errors map to false; any other exception reaches the caller.
            return false;
        }
    }
}
