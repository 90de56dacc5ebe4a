/*
 * Admin-only Blazor page at /server-announcements whose title and help text switch between English
 * and Vietnamese by the UI culture, read anew each time they are shown.
 */
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/server-announcements")]
public partial class ServerAnnouncements : ComponentBase
{
    private static string Title => L("Server announcements", "Thông báo máy chủ");
    /// <summary>
    /// Both strings go through L, so for a given culture the title and help text appear in the same
    /// language.
    /// </summary>
    private static string HelpText => L(
        "Messages shown to every player of this season in turn, one each interval (at least 10 seconds), then from the first again. Each message has an English and a Vietnamese text and a way to show it (for example golden text in the middle). Switch it on and Save. For one message right now, use the message box on the Dashboard; for news on the website, use News & Announcements.",
        "Các thông báo hiện lần lượt cho mọi người chơi của mùa này, mỗi chu kỳ một thông báo (ít nhất 10 giây), hết thì quay lại thông báo đầu. Mỗi thông báo có nội dung tiếng Anh và tiếng Việt và cách hiển thị (ví dụ chữ vàng giữa màn hình). Bật lên rồi Lưu. Để gửi một thông báo ngay, dùng ô thông báo ở Tổng quan; để đăng tin trên website, dùng Tin tức & Thông báo.");

    /// <summary>
    /// Same rule as on the monster strength page: "vi" matched ignoring case, as for VI or vi-VN,
    /// selects vi; anything else falls back to en.
    /// </summary>
    private static string L(string en, string vi) =>
        !System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals(
            "vi", StringComparison.OrdinalIgnoreCase) ? en : vi;
}
