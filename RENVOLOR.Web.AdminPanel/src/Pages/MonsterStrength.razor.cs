/*
 * Admin-only Blazor page at /monster-strength supplying its title and help text in English or
 * Vietnamese; each read picks the language through L from the current UI culture.
 */
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/monster-strength")]
public partial class MonsterStrength : ComponentBase
{
    /// <summary>
    /// Recomputed on each read, so a UI culture change between renders switches the text.
    /// </summary>
    private static string Title => L("Monster strength", "Sức mạnh quái vật");
    private static string HelpText => L(
        "Makes every monster of this season stronger by a percentage of its base damage, attack rate, defense rate, defense and health. 'All stats at once' sets all five at once when it is above 0. These count for every map, except the maps under 'Strength per map': there all five stats use that map's percentage. Switch it on and Save; the change counts at once, also for monsters already on a map.",
        "Làm mọi quái của mùa này mạnh hơn theo phần trăm của sát thương, tỉ lệ tấn công, tỉ lệ phòng thủ, phòng thủ và máu gốc. 'Tăng tất cả chỉ số' đặt cả năm cùng lúc khi lớn hơn 0. Các giá trị này áp dụng cho mọi bản đồ, trừ các bản đồ trong 'Sức mạnh theo bản đồ': ở đó cả năm chỉ số dùng phần trăm của bản đồ đó. Bật lên rồi Lưu; thay đổi có hiệu lực ngay, kể cả quái đang ở trên bản đồ.");

    /// <summary>
    /// Returns vi only when the UI culture's two-letter name is "vi" in any case, as for vi-VN; any
    /// other culture, en-US or invariant alike, gets en.
    /// </summary>
    private static string L(string en, string vi) =>
        !System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals(
            "vi", StringComparison.OrdinalIgnoreCase) ? en : vi;
}
