using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The Server control page's caption and help text.
/// </summary>
internal static class ServerControlText
{
    /// <summary>The page caption, in the browser's language.</summary>
    public static string Title => Translate(
        "Server control", "Điều khiển máy chủ", "Serversteuerung", "服务器控制");

    /// <summary>
    /// What the page does, in plain words. Covers both shapes it can take: the page is reachable at the
    /// server's non-loopback address too, and there it offers only the stop control, while a loopback
    /// visitor, the host, also gets the whole operations console.
    /// </summary>
    public static string Help => Translate(
        "Stop RENVOLOR from the card below. Opened from the launcher on the host computer, this page also "
            + "shows the service console: start, stop and restart the local services, read their logs, and "
            + "manage updates, ports and database backups. Opened anywhere else, only Stop RENVOLOR is shown. "
            + "Read the confirmation before stopping a service or applying an update.",
        "Tắt RENVOLOR bằng thẻ bên dưới. Khi mở từ trình khởi chạy trên máy host, trang này còn hiện bảng "
            + "điều khiển dịch vụ: bật, tắt, khởi động lại các dịch vụ trên máy, xem nhật ký, quản lý cập "
            + "nhật, cổng và sao lưu cơ sở dữ liệu. Mở từ nơi khác thì chỉ có Tắt RENVOLOR. Đọc xác nhận "
            + "trước khi dừng dịch vụ hoặc cập nhật.",
        "Beenden Sie RENVOLOR über die Karte unten. Über das Startprogramm auf dem Hostcomputer geöffnet, "
            + "zeigt diese Seite auch die Dienstkonsole: lokale Dienste starten, stoppen und neu starten, "
            + "Protokolle lesen sowie Updates, Ports und Datenbanksicherungen verwalten. Anderswo geöffnet, "
            + "wird nur RENVOLOR beenden angezeigt.",
        "通过下方卡片关闭 RENVOLOR。从主机上的启动器打开时，此页还会显示服务控制台：启动、停止和重启本地服务，"
            + "查看日志，并管理更新、端口和数据库备份。从其他位置打开时，只显示关闭 RENVOLOR。");

    /// <summary>Picks the string for the browser's language, falling back to English.</summary>
    private static string Translate(string en, string vi, string de, string zh) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "vi" => vi,
            "de" => de,
            "zh" => zh,
            _ => en
        };
}
