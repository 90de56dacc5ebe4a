using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

public static class TimetableStateWriter
{
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false
    };

    public static string Write(TimetableSnapshot snapshot)
    {
        static string EscapeNonAscii(string json)
        {
            var sb = new System.Text.StringBuilder(json.Length);
            foreach (var c in json)
            {
                if (c <= 0x7f)
                    sb.Append(c);
                else
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            return sb.ToString();
        }

        return EscapeNonAscii(JsonSerializer.Serialize(new
        {
            v = 1,
            enabled = snapshot.Enabled,
            nowMs = new DateTimeOffset(DateTime.SpecifyKind(snapshot.NowUtc, DateTimeKind.Utc)).ToUnixTimeMilliseconds(),
            timeZone = snapshot.TimeZoneId,
            items = snapshot.Entries.Select(e => new
            {
                id = e.Id,
                category = e.Category,
                nameEn = e.NameEn,
                nameVi = e.NameVi,
                mapsEn = e.MapsEn,
                mapsVi = e.MapsVi,
                dropsEn = e.DropsEn,
                dropsVi = e.DropsVi,
                scheduleText = e.ScheduleText,
                durationMin = e.DurationMinutes,
                active = e.IsActive,
                nextMs = e.NextStartUtc is { } next ? (long?)new DateTimeOffset(DateTime.SpecifyKind(next, DateTimeKind.Utc)).ToUnixTimeMilliseconds() : null,
                endsMs = e.EndsAtUtc is { } end ? (long?)new DateTimeOffset(DateTime.SpecifyKind(end, DateTimeKind.Utc)).ToUnixTimeMilliseconds() : null
            }).ToList(),
            findGmWinners = snapshot.FindGmWinners.Select(w => new
            {
                characterName = w.CharacterName,
                mapName = w.MapName,
                coins = w.Coins,
                coinType = w.CoinType,
                zen = w.Zen,
                wonAtMs = new DateTimeOffset(DateTime.SpecifyKind(w.WonAtUtc, DateTimeKind.Utc)).ToUnixTimeMilliseconds()
            }).ToList()
        }, JsonOptions));
    }
}
