/*
 * Maps admin-panel routes to short sidebar hints in English and Vietnamese and returns one of the
 * two per call. For takes an entry's Route, looks it up in a single static table and picks the
 * Vietnamese or English half of the pair from the current UI culture. All hands out that same
 * table so callers can read every pair at once. The table is built once when the type is first
 * used, and no member here writes to it afterwards, so every lookup sees the same entries for the
 * life of the process.
 */
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Plain-language sidebar hints in EN and VI.</summary>
public static class AdminNavHints
{
    /// <summary>Single-line hint size guard.</summary>
    public const int MaximumLength = 30;

    /// <summary>
    /// Returns the Hints instance itself as a read-only view, so it keeps the case-insensitive
    /// comparer: All["Servers"] and All["servers"] give the same pair. Because this is a property
    /// rather than a field, it is read on each access and always sees the fully built table.
    /// </summary>
    public static IReadOnlyDictionary<string, (string En, string Vi)> All => Hints;

    /// <summary>
    /// Gives the hint for one sidebar entry in the current UI language, or an empty string when the
    /// entry's route has no hint. Only Route is read from the entry. The match ignores case but not
    /// slashes or query strings, so "servers/" does not find the "servers" pair; routes must use
    /// the same form as the keys.
    /// </summary>
    public static string For(AdminNavEntry entry)
    {
        // Uses the ordinal ignore-case comparer given to Hints, so "Market" and "market" find the
        // same pair while "/market" finds nothing.
        if (!Hints.TryGetValue(entry.Route, out var text))
        {
            // An empty string rather than null marks a route with no hint, so callers can use the
            // result directly and check it with string.IsNullOrEmpty to skip drawing a hint.
            return string.Empty;
        }

        // The culture is read on every call, so the same entry can come back in different
        // languages for different requests. Only the two-letter code counts: vi-VN gives "vi" and
        // selects the Vietnamese text. en-AU, fr-FR or the invariant culture (two-letter code
        // "iv") all fall through to English, which is therefore the default for any language
        // without its own column.
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? text.Vi : text.En;
    }

    /// <summary>
    /// The table is built with index initializers, which call the dictionary's setter, so a route
    /// listed twice does not throw; the later pair silently replaces the earlier one. Under the
    /// ignore-case comparer, keys that differ only in case also count as the same route. Keys are
    /// lower-case paths without leading or trailing slashes, which is the form NormalizeRoute in
    /// AdminNavigationPreferences produces, and they may contain an inner slash as account/security
    /// does. Each value lists the English text first and the Vietnamese text second, matching the
    /// En and Vi tuple names.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, (string En, string Vi)> Hints = new Dictionary<string, (string En, string Vi)>(StringComparer.OrdinalIgnoreCase)
    {
        // The empty key holds the hint for an entry whose Route is the empty string, which is what
        // NormalizeRoute returns for the root path "/".
        [""] = ("Players online, health", "Người online, tình trạng"),
        ["servers"] = ("Start, stop, EXP/drop rates", "Bật/tắt, tỉ lệ EXP/rớt đồ"),
        ["worlds"] = ("Worlds, seasons, opening", "Cụm máy chủ, mùa, ngày mở"),
        ["logged-in"] = ("Who is online, kick", "Ai đang online, ngắt"),
        ["leaderboards"] = ("Levels, resets, guilds", "Cấp, reset, bang hội"),
        ["economy-dashboard"] = ("Zen and coin trends", "Xu hướng Zen và coin"),

        ["accounts"] = ("Find, edit, passwords", "Tìm, sửa, mật khẩu"),
        ["guilds"] = ("Guilds and alliances", "Bang hội và liên minh"),
        ["chat-log"] = ("What players said", "Người chơi đã chat gì"),
        ["banned-words"] = ("Words blocked in chat", "Từ bị chặn khi chat"),
        ["account-safety"] = ("Vault PIN, item lock", "Mã kho, khóa đồ"),
        ["duplicate-items"] = ("Frozen duplicate items", "Đồ nhân bản bị đóng băng"),
        ["bug-reports"] = ("Players' bug reports", "Báo lỗi của người chơi"),
        ["audit"] = ("What admins changed", "Quản trị đã đổi gì"),
        ["activity-log"] = ("Trades, coins, drops", "Giao dịch, coin, rớt đồ"),
        ["bans"] = ("Ban accounts, mute chat", "Khóa tài khoản, cấm chat"),

        ["character-tools"] = ("Move, rename, fix stats", "Dịch chuyển, đổi tên, chỉ số"),
        ["gm"] = ("Game Master rights", "Quyền Game Master"),

        ["merchants"] = ("What NPC shops sell", "NPC bán gì"),
        ["cash-shop-catalog"] = ("X shop items and prices", "Gói Cash Shop và giá"),
        ["market"] = ("F6 market rules, listings", "Luật chợ F6, tin đăng"),
        ["escrow-contracts"] = ("Shift+F6 safe trades", "Giao dịch an toàn Shift+F6"),
        ["jewel-bank"] = ("F7 jewel storage, fees", "Kho ngọc F7, phí"),
        ["off-trade"] = ("Shops while offline", "Bán hàng khi offline"),
        ["vip"] = ("VIP tiers and boosts", "Gói VIP và ưu đãi"),

        ["castle-siege"] = ("Siege dates and prizes", "Lịch công thành, phần thưởng"),
        ["s6-events"] = ("Blood Castle, Devil Square", "Huyết Lâu, Quảng Trường Quỷ"),
        ["s9-events"] = ("Acheron, Arca, CCS, TS, Uruk", "Acheron, Arca, CCS, TS, Uruk"),
        ["s9-systems"] = ("Muun, Pentagram, Master 330", "Muun, Ngũ Hành, Master 330"),
        ["timetable"] = ("Event times (Sydney)", "Giờ sự kiện (Sydney)"),
        ["event-alerts"] = ("Push and Discord alerts", "Thông báo đẩy và Discord"),
        ["world-bosses-rankings"] = ("Boss spawns, weekly prizes", "Boss, phần thưởng tuần"),
        ["top-races"] = ("Daily/weekly contests", "Đua top ngày/tuần"),
        ["arena"] = ("Arena classes and battles", "Lớp & trận Đấu trường"),

        ["server-logs"] = ("Live log and log files", "Log trực tiếp và tệp log"),
        ["updates"] = ("Update RENVOLOR and game data", "Cập nhật RENVOLOR và dữ liệu game"),

        ["ultimate-autoplay"] = ("Autoplay: Free or VIP", "Autoplay: Miễn phí hay VIP"),
        ["missions-rewards"] = ("Daily missions, coins", "Nhiệm vụ ngày, coin"),
        ["gift-codes"] = ("Make gift codes", "Tạo mã quà tặng"),
        ["topup-milestones"] = ("Top-up reward tiers", "Mốc thưởng nạp"),
        ["payments"] = ("Top-ups per day, waiting", "Nạp theo ngày, đang chờ"),
        ["coins-currencies"] = ("Goblin points, shop prices", "Goblin Point, giá cửa hàng"),
        ["stripe"] = ("Stripe test cards", "Thẻ thử nghiệm Stripe"),
        ["stat-reset"] = ("Give back stat points", "Trả lại điểm chỉ số"),

        ["monster-strength"] = ("Monster health and damage", "Máu và sát thương của quái"),
        ["server-announcements"] = ("Timed messages to players", "Thông báo định kỳ"),
        ["connection-limits"] = ("Per-IP limit, login timeout", "Giới hạn mỗi IP, chờ đăng nhập"),
        ["bank-topups"] = ("VietQR transfers to confirm", "Xác nhận chuyển khoản VietQR"),

        ["resets-relife"] = ("Reset and relife rules", "Luật reset và relife"),
        ["onboarding-starter-kit"] = ("New-player guide, kit", "Hướng dẫn tân thủ, quà"),
        ["community"] = ("Community events, Discord", "Sự kiện cộng đồng, Discord"),
        ["guilds-levels-ladder"] = ("Guild levels, prizes", "Cấp bang, phần thưởng"),
        ["content-activation"] = ("Turn maps, classes on/off", "Bật/tắt bản đồ, lớp"),
        ["lucky-number"] = ("Daily lucky draw", "Quay số may mắn mỗi ngày"),
        ["marriage"] = ("Weddings, couple buffs", "Kết hôn, buff vợ chồng"),
        ["catchup"] = ("Daily caps, catch-up EXP", "Giới hạn ngày, EXP đuổi kịp"),
        ["season-plan"] = ("Unlock features over time", "Mở tính năng theo thời gian"),
        ["leftovers"] = ("Trade surplus items", "Đổi đồ dư"),
        ["mounts"] = ("Mount shards, upgrades", "Mảnh thú cưỡi, nâng cấp"),
        ["party-options"] = ("Party rejoin, hunt spots", "Vào lại nhóm, bãi săn"),
        ["gift-box"] = ("Send gifts to players", "Gửi quà cho người chơi"),
        ["news"] = ("News for players", "Tin tức cho người chơi"),

        ["rate-tuning"] = ("Jewel rates, class damage", "Tỉ lệ ngọc, sát thương phái"),
        ["gameplay-rules"] = ("PK, party EXP, combat", "PK, EXP nhóm, chiến đấu"),
        ["anti-cheat"] = ("Speed and packet checks", "Kiểm tra tốc độ, gói tin"),
        ["qol-settings"] = ("Auto-play, small comforts", "Tự động đánh, tiện ích"),
        ["buffer-npc"] = ("Free starter buffs", "Buff miễn phí tân thủ"),
        ["teleport-npc"] = ("Warp gates and costs", "Cổng dịch chuyển, phí"),
        ["rankings-settings"] = ("Rankings, quick stats", "Bảng xếp hạng, cộng điểm"),
        ["custom-ranks"] = ("Titles and bonuses", "Danh hiệu và chỉ số"),

        ["map-editor"] = ("Monster and NPC spots", "Vị trí quái và NPC"),
        ["terrain-editor"] = ("Safe zones, walls", "Vùng an toàn, vật cản"),
        ["world-editor"] = ("3D map objects", "Vật thể bản đồ 3D"),

        ["item-definitions"] = ("Create and edit items", "Tạo và sửa vật phẩm"),
        ["edit-item-drops"] = ("What monsters drop", "Quái rớt đồ gì"),
        ["fixed-options"] = ("Options on drops", "Dòng chỉ số khi rớt"),
        ["vault-chaos-rewards"] = ("Chaos mix rates, chests", "Tỉ lệ quay đồ, rương"),
        ["talismans"] = ("Talismans, stat scrolls", "Bùa, cuộn chỉ số"),

        ["admin-guide"] = ("How-to for hosts", "Hướng dẫn chủ server"),
        ["setup"] = ("Install the database", "Cài đặt cơ sở dữ liệu"),
        ["config-captions"] = ("Names in EN and VI", "Tên tiếng Anh và Việt"),
        ["plugins"] = ("Turn features on/off", "Bật/tắt tính năng"),
        ["chat-commands"] = ("All slash commands", "Tất cả lệnh chat"),

        ["users"] = ("Who can use this panel", "Ai được vào trang quản trị"),
        ["team"] = ("Members, roles and API keys", "Thành viên, vai trò, khóa API"),
        ["api-keys"] = ("Keys for website, tools", "Khóa cho website, công cụ"),
        ["discord"] = ("Connect Discord", "Kết nối Discord"),
        ["server-control"] = ("Services, backups, stop", "Dịch vụ, sao lưu, tắt RENVOLOR"),
        ["seasons"] = ("Turn Season 9 & Arena on/off", "Bật/tắt Season 9 & Arena"),
        ["host-settings"] = ("Ports, database, email", "Cổng, cơ sở dữ liệu, email"),
        ["host-profile"] = ("Name, website, Discord, logo", "Tên, website, Discord, logo"),
        ["website-appearance"] = ("Website theme, six previews", "Giao diện website, sáu mẫu"),
        ["server-plan"] = ("Your plan and its limits", "Gói đang dùng và giới hạn"),
        ["crash-watch"] = ("Crashes and restarts", "Sự cố và khởi động lại"),
        ["import-server"] = ("Bring in another server", "Nhập dữ liệu server khác"),
        ["maintenance-tools"] = ("Clean-up and fixes", "Dọn dẹp và sửa lỗi"),
        ["state-retention"] = ("Backups and restore", "Sao lưu và khôi phục"),
        ["db-log-retention"] = ("How long logs are kept", "Giữ log bao lâu"),
        ["logging-configuration"] = ("How much is logged", "Mức ghi log"),
        ["network-analyzer"] = ("Watch game packets", "Xem gói tin game"),
        ["account/security"] = ("Your two-step login", "Đăng nhập 2 bước của bạn"),
        ["create-game-server"] = ("Add a game server", "Thêm máy chủ game"),
        ["create-connect-server"] = ("Add a connect server", "Thêm máy chủ kết nối"),
        ["email-settings"] = ("Sign-up email (SMTP)", "Email đăng ký (SMTP)"),
    };
}
