using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic.PlugIns.PlayerRanking;

public static class PlayerRankingEngine
{
    public static StatAllocationPlan PlanBulkAddStats(string jsonPayload, int availablePoints, bool allowsCommand)
    {
        if (string.IsNullOrWhiteSpace(jsonPayload))
            return Invalid("empty");
        BulkStatInput? input;
        try
        {
            // Names match in any case; stats missing from the payload stay 0.
            input = JsonSerializer.Deserialize<BulkStatInput>(jsonPayload, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
        }
        catch (JsonException)
        {
            return Invalid("invalid_json");
        }
        // A bare JSON null deserializes to null and is reported as empty.
        if (input == null)
            return Invalid("empty");
        // Negatives are refused before summing so one negative stat cannot offset another and
        // shrink the total.
        if (input.Str < 0 || input.Agi < 0 || input.Vit < 0 || input.Ene < 0 || input.Cmd < 0)
            return Invalid("negative");
        if (input.Cmd > 0 && !allowsCommand)
            return Invalid("no_command");
        // Summed as long so five large ints cannot wrap; 2,000,000,000 + 2,000,000,000 as int
        // would go negative and slip past both checks below.
        var total = (long)input.Str + input.Agi + input.Vit + input.Ene + input.Cmd;
        if (total <= 0)
            return Invalid("empty");
        // A negative point balance counts as zero, so every positive request is refused.
        if (total > Math.Max(0, availablePoints))
            return Invalid("insufficient_points");
        return new StatAllocationPlan(true, null, input.Str, input.Agi, input.Vit, input.Ene, input.Cmd);
    }

    public static IReadOnlyList<OnlineRankingRow> BuildOnlineRanking(IEnumerable<Player> players, int topCount)
    {
        ArgumentNullException.ThrowIfNull(players);
        // A topCount of zero or less still yields one row, and more than 100 yields at most 100.
        var limit = Math.Clamp(topCount, 1, 100);
        return players
            .Where(p => !p.IsTemplatePlayer && p.SelectedCharacter is { CharacterStatus: CharacterStatus.Normal } ch
                        && !string.IsNullOrWhiteSpace(ch.Name))
            .Select(p =>
            {
                var ch = p.SelectedCharacter!;
                return (Name: ch.Name,
                    ClassName: ch.CharacterClass?.Name.ToString() ?? string.Empty,
                    Level: (int)(p.Attributes?[Stats.Level] ?? p.Level),
                    MasterLevel: (int)(p.Attributes?[Stats.MasterLevel] ?? 0f),
                    Resets: (int)(p.Attributes?[Stats.Resets] ?? 0f),
                    MapName: p.CurrentMap?.Definition.Name.ToString() ?? string.Empty);
            })
            .OrderByDescending(x => x.Resets)
            .ThenByDescending(x => x.MasterLevel)
            .ThenByDescending(x => x.Level)
            .ThenBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
            .Take(limit)
            .Select((x, idx) => new OnlineRankingRow(idx + 1, x.Name, x.ClassName, x.Level, x.MasterLevel, x.Resets, x.MapName))
            .ToList();
    }

    public static string SerializeAscii(object payload)
        => JsonSerializer.Serialize(payload, CamelCaseJson);

    private static StatAllocationPlan Invalid(string errorCode)
        => new(false, errorCode, 0, 0, 0, 0, 0);

    private static readonly JsonSerializerOptions CamelCaseJson = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    private sealed class BulkStatInput
    {
        public int Str { get; set; }
        public int Agi { get; set; }
        public int Vit { get; set; }
        public int Ene { get; set; }
        public int Cmd { get; set; }
    }

    public sealed record OnlineRankingRow(
        int Rank,
        string Name,
        string ClassName,
        int Level,
        int MasterLevel,
        int Resets,
        string MapName);
}

/// <summary>
/// A checked request to add stat points in bulk: whether it may be applied, the error code when
/// it may not, and the points to add to each stat.
/// </summary>
/// <param name="Valid">Whether the points may be added.</param>
/// <param name="ErrorCode">The error code when not valid, e.g. "insufficient_points".</param>
/// <param name="Strength">The points to add to strength.</param>
/// <param name="Agility">The points to add to agility.</param>
/// <param name="Vitality">The points to add to vitality.</param>
/// <param name="Energy">The points to add to energy.</param>
/// <param name="Command">The points to add to command.</param>
public sealed record StatAllocationPlan(bool Valid, string? ErrorCode, int Strength, int Agility, int Vitality, int Energy, int Command);
