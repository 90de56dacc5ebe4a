using System.Globalization;
using System.Text.RegularExpressions;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The words the Server page's plan card speaks in: the name the plan is known by, and, when the
/// plan file was set aside, what says why it counted for nothing.
/// </summary>
public static partial class ServerPlanText
{
    /// <summary>The Server plan page's route.</summary>
    public const string Route = "server-plan";

    /// <summary>The plan's name, in Vietnamese or English.</summary>
    public static string Name(bool vi) => vi ? "Gói máy chủ" : "Server plan";

    /// <summary>
    /// What was wrong with a plan file that counted for nothing, in English and Vietnamese, as a pair.
    /// Unless <paramref name="freeLimitsNow"/> is false, each one also says that the Free plan's limits apply.
    /// </summary>
    public static (string En, string Vi) Problem(LicenseStatusInfo status, bool freeLimitsNow = true)
    {
        // A null message matches none of the tests below and ends in "can't be read". The first
        // matching test wins, so a message naming both a restart and a season gets the restart
        // text. The date pattern is case-sensitive. A match whose date is not real, such as month
        // 13, falls through to the later tests. The date is rewritten day first with invariant
        // culture, so its separators stay "/" in any UI language.
        var message = status.Message ?? string.Empty;

        // An expired plan: the message names the date it ended.
        var (en, vi) = EndedOn().Match(message) is { Success: true } ended
            && DateOnly.TryParseExact(ended.Groups[1].Value, "yyyy-MM-dd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var endedOn)
            ? (
                $"Your paid plan ended on {endedOn.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}.",
                $"Gói trả phí đã kết thúc ngày {endedOn.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}.")

            // A genuine plan that doesn't apply to this folder.
            : message.StartsWith("Licensed to", StringComparison.Ordinal)
                ? (
                    "The plan file is genuine, but it doesn't raise the limits of this folder right now.",
                    "Tệp gói hợp lệ nhưng hiện không nâng giới hạn của thư mục này.")

            // Present, fixable by restart.
            : message.Contains("restart", StringComparison.OrdinalIgnoreCase)
                ? (
                    "A plan file was found; restart RENVOLOR to use it.",
                    "Đã thấy tệp gói; khởi động lại RENVOLOR để dùng.")

            // A plan for another computer.
            : message.Contains("another computer", StringComparison.OrdinalIgnoreCase)
                ? (
                    "The plan file is for another computer.",
                    "Tệp gói này dành cho máy khác.")

            // A plan that leaves out this season.
            : message.Contains("season", StringComparison.OrdinalIgnoreCase)
                ? (
                    "Your plan doesn't cover this season.",
                    "Gói của bạn không gồm season này.")

            : message.Contains("withdrew", StringComparison.OrdinalIgnoreCase)
                ? (
                    "The RENVOLOR developer ended this plan.",
                    "Nhà phát triển RENVOLOR đã dừng gói này.")

            : message.Contains("signature", StringComparison.OrdinalIgnoreCase)
                ? (
                    "The plan file isn't genuine (its signature doesn't match).",
                    "Tệp gói không phải bản gốc (chữ ký không khớp).")

            : message.Contains("no players", StringComparison.OrdinalIgnoreCase)
                ? (
                    "The plan file allows no players.",
                    "Tệp gói không cho người chơi nào.")

            // Anything else.
            : (
                "The plan file can't be read.",
                "Không đọc được tệp gói.");

        // Unless told otherwise, add that the Free plan's limits apply.
        const int FreeLimit = 10;
        // Both languages take FreeLimit from one constant. Each clause starts with a space so it
        // joins after the sentence before it.
        string Clause = $" The Free plan's limits apply for now: up to {FreeLimit} players at once.";
        string VietClause = $" Hiện áp dụng giới hạn của gói Miễn phí: tối đa {FreeLimit} người chơi cùng lúc.";
        // With freeLimitsNow false, the pair is returned without either clause.
        return freeLimitsNow ? (en + Clause, vi + VietClause) : (en, vi);
    }

    // Finds the ISO date in an expired plan's message.
    [GeneratedRegex(@"expired on (\d{4}-\d{2}-\d{2})", RegexOptions.CultureInvariant)]
    private static partial Regex EndedOn();
}
