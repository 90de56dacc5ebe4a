using System;
using System.Globalization;
using RENVOLOR.GameLogic.Resets;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Administrator settings page for the /resetstats feature.</summary>
[Authorize]
[Authorize("RENVOLOR.Administrator")]
public partial class StatReset : ComponentBase
{
    /// <summary>Bilingual name used for the page title, the breadcrumb and the heading.</summary>
    private static string Title => L("Stat reset", "Tẩy điểm");

    /// <summary>Bilingual explanation shown above the editor.</summary>
    private static string HelpText => L(
        "Lets players take back the stat points they spent and spend them again, with the chat command "
        + "/resetstats in a safe zone. Set the level, the Zen and the item it costs, whether the chat "
        + "command works, and whether the character is sent home or back to character selection "
        + "afterwards. Switch it on and Save.",
        "Cho người chơi lấy lại điểm chỉ số đã cộng để cộng lại, bằng lệnh chat /resetstats trong vùng an "
        + "toàn. Đặt cấp, Zen và vật phẩm cần có, lệnh chat có dùng được không, và sau đó nhân vật về thành "
        + "hay về màn chọn nhân vật. Bật lên rồi Lưu.");

    /// <summary>Picks the Vietnamese or English text from the UI culture, falling back to English.</summary>
    private static string L(string en, string vi)
    {
        // Only the two-letter language code is compared, so vi-VN or any other Vietnamese culture
        // gets the Vietnamese text. Every other culture, the invariant one included, gets English.
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;
    }
}
