/*
 * Holds a fixed, in-memory directory of admin panel pages and answers route lookups and launcher
 * searches over it. During type initialization, each group of the raw catalog has its entries
 * passed through WithScope. WithScope stamps every entry with a shared or this-season scope and
 * any season restriction. The scoped groups become GroupList, which is flattened into AllEntries
 * and indexed by route in EntriesByRoute. FindByRoute, FindGroupOf and Search only read these
 * finished collections. The static fields must keep their textual order, because C# runs static
 * field initializers from top to bottom and GroupList needs the tables above it.
 */
namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The page directory: every panel page, grouped into menu sections and carrying the bilingual metadata
/// the launcher search and the navigation read from one place - deployed as data, never wired per page.
/// The route path after /admin/ is the page's identity.
/// </summary>
public static class AdminNavCatalog
{
    /// <summary>
    /// Returns the scoped GroupList rather than CatalogGroups, so every entry reached through a
    /// group already has the Scope and season restriction that WithScope set. Groups come in
    /// catalog order, from dashboard down to help. A group with no pages, such as skills, is still
    /// listed, so code that draws menu sections has to cope with an empty Entries list. The
    /// property reads the field when called, and that happens after type initialization has
    /// finished, even though the property stands above the initializers in the source.
    /// </summary>
    public static IReadOnlyList<AdminNavGroup> Groups => GroupList;

    /// <summary>
    /// Gives a flat view of every scoped page across all groups, in catalog order: group by group,
    /// and within each group in the order the entries are written. The empty skills group adds
    /// nothing to this list. Search scans this list, and LINQ ordering is stable. So when two
    /// matches tie on both of Search's sort keys, they keep the order they have here. Moving an
    /// entry within the catalog can therefore change where it appears among equally ranked search
    /// results.
    /// </summary>
    public static IReadOnlyList<AdminNavEntry> Entries => AllEntries;

    /// <summary>The entry for a route (case-insensitive), or null.</summary>
    public static AdminNavEntry? FindByRoute(string route)
    {
        // The incoming route goes through AdminNavigationPreferences.NormalizeRoute before the
        // lookup. The dictionary keys are the catalog routes exactly as written, so the normalized
        // form has to equal one of them, apart from letter case, for the lookup to hit. Any change
        // to what NormalizeRoute produces must stay in step with how routes are written in the
        // catalog. Otherwise existing pages stop being found here and in FindGroupOf, which relies
        // on this method.
        string normalized = AdminNavigationPreferences.NormalizeRoute(route);
        // TryGetValue turns a miss into a null result instead of the KeyNotFoundException the
        // indexer would throw. Callers get null for any route that is not in the catalog and must
        // check for it. Case is ignored because EntriesByRoute was built with
        // StringComparer.OrdinalIgnoreCase. For example, "Api-Keys" and "api-keys" are the same
        // key, so both resolve to the API Keys & MCP entry, provided normalization leaves them
        // unchanged.
        return EntriesByRoute.TryGetValue(normalized, out AdminNavEntry? entry) ? entry : null;
    }

    /// <summary>The group an entry's page lives in.</summary>
    public static AdminNavGroup? FindGroupOf(string route)
    {
        // Resolves the entry first, so the route gets the same normalization and case-insensitive
        // matching as FindByRoute. An unknown route therefore yields null here as well, without
        // scanning the groups at all.
        AdminNavEntry? entry = FindByRoute(route);
        // The group is found by the entry's own GroupId, compared with ordinal, case-sensitive
        // equality, not by which group's list physically holds the entry. Every entry's GroupId
        // must therefore match, exactly and in case, the Id of the group it is written under. For
        // example, "guilds" carries "players" and sits in the players group, so its lookup returns
        // that group. A GroupId that names no group gives null, and FirstOrDefault returns the
        // first match if two groups ever share an Id. The scan is linear, which is cheap for the
        // dozen groups here.
        return entry is null ? null : GroupList.FirstOrDefault(g => g.Id == entry.GroupId);
    }

    /// <summary>
    /// Launcher matching: title (either language), description (either language), route and keywords.
    /// Empty query yields nothing.
    /// </summary>
    public static IReadOnlyList<AdminNavEntry> Search(
        string? query,
        int maxResults = 10,
        Func<AdminNavEntry, bool>? isVisible = null)
    {
        // Null, empty and whitespace-only queries all stop here, so an open launcher with nothing
        // typed shows no pages rather than the whole catalog. The check also lets the compiler
        // treat query as non-null from here on, so the Trim below cannot throw.
        if (string.IsNullOrWhiteSpace(query))
        {
            // Returns an empty result without touching the catalog. The isVisible callback is
            // never invoked for an empty query, so a caller cannot rely on it running on every
            // keystroke.
            return [];
        }

        // Trimming only removes leading and trailing whitespace, so a stray space typed before or
        // after a word does not make every Contains test fail. Inner spaces are kept and must
        // match literally. For example, "bank top" still matches the "Bank Top-ups" title.
        // Matching is ordinal and ignores case only: Vietnamese letters with diacritics must be
        // typed with them, so "bang" does not match a title that reads "Bảng".
        string term = query.Trim();
        // Every entry is tested against six fields with substring matching; the search keywords
        // are optional and a null counts as no match. Keywords are one space-separated string and
        // are searched as a whole. So "renew" finds Server plan, and so does a term spanning two
        // keywords such as "trial dùng". Visibility is filtered before Take, so hidden pages never
        // use up result slots. Sorting puts titles that start with the term first, because true
        // sorts above false in OrderByDescending. For "ban", Bans & Mutes therefore ranks ahead of
        // Jewel Bank, whose title only contains it. Ties are broken by LocalizedTitle. A
        // maxResults of zero or less returns an empty list, because Take returns nothing in that
        // case.
        return AllEntries
            .Where(e =>
                e.TitleEn.Contains(term, StringComparison.OrdinalIgnoreCase)
                || e.TitleVi.Contains(term, StringComparison.OrdinalIgnoreCase)
                || e.DescriptionEn.Contains(term, StringComparison.OrdinalIgnoreCase)
                || e.DescriptionVi.Contains(term, StringComparison.OrdinalIgnoreCase)
                || e.Route.Contains(term, StringComparison.OrdinalIgnoreCase)
                || (e.SearchKeywords?.Contains(term, StringComparison.OrdinalIgnoreCase) ?? false))
            .Where(e => isVisible is null || isVisible(e))
            .OrderByDescending(e => e.TitleEn.StartsWith(term, StringComparison.OrdinalIgnoreCase)
                || e.TitleVi.StartsWith(term, StringComparison.OrdinalIgnoreCase))
            .ThenBy(e => e.LocalizedTitle, StringComparer.OrdinalIgnoreCase)
            .Take(maxResults)
            .ToList();
    }

    // ---- The directory itself: what each page IS, in EN/VI. ----
    private static readonly IReadOnlyList<AdminNavGroup> CatalogGroups =
    [
        new("dashboard", "oi-dashboard", "Dashboard", "Tổng quan",
        [
            new("", "dashboard", "oi-dashboard", "Dashboard", "Bảng điều khiển",
                "Live players, setup checklist and realm health; for administrators also the host: is everything running, addresses, server plan, version, backup and problems.",
                "Thống kê trực tiếp, danh sách kiểm tra thiết lập và trạng thái máy chủ.",
                ["servers", "worlds", "admin-guide"]),
            new("server-control", "dashboard", "oi-power-standby", "Server control", "Điều khiển máy chủ",
                "Stop RENVOLOR; start, stop and restart the local services, backups, ports and updates.",
                "Tắt RENVOLOR; bật, tắt, khởi động lại dịch vụ trên máy, sao lưu, cổng và cập nhật.",
                ["host-settings", "server-logs", "state-retention"]),
            new("logged-in", "dashboard", "oi-pulse", "Online Accounts", "Tài khoản online",
                "See who is logged in right now and kick sessions.",
                "Xem tài khoản đang trực tuyến và ngắt kết nối.",
                ["accounts", "chat-log", "activity-log"]),
            new("economy-dashboard", "dashboard", "oi-graph", "Economy & Alerts", "Kinh tế & Cảnh báo",
                "Daily Zen, coins, jewels trend charts and anomaly alerts.",
                "Biểu đồ xu hướng Zen, coin, ngọc và cảnh báo bất thường.",
                ["market", "jewel-bank", "activity-log"])
        ]),

        new("profile", "oi-person", "Admin profile & money", "Hồ sơ quản trị & tiền",
        [
            // The public profile shown to the players and the private account details live in one place.
            new("host-profile", "profile", "oi-person", "Host profile", "Hồ sơ máy chủ",
                "Your server's public name, description, website, Discord and logo, and your private account e-mail.",
                "Tên, mô tả, website, Discord và logo công khai của server, và e-mail riêng của tài khoản.",
                ["", "host-settings", "users"]) { SectionEn = "Brand", SectionVi = "Thương hiệu" },
            new("website-appearance", "profile", "oi-brush", "Website appearance", "Giao diện website",
                "Pick the theme of the public website from previews of the six themes.",
                "Chọn giao diện của website công khai từ bản xem của sáu giao diện.",
                ["host-profile", "news", "plugins"]),
            new("payments", "profile", "oi-spreadsheet", "Payments overview", "Tổng quan thanh toán",
                "Every top-up of the players: totals per day and method, and the ones waiting for the money.",
                "Mọi lần nạp của người chơi: tổng theo ngày và phương thức, và các lần đang chờ tiền về.",
                ["bank-topups", "topup-milestones", "coins-currencies"]) { SectionEn = "Money", SectionVi = "Tiền" },
            new("coins-currencies", "profile", "oi-dollar", "Coins & currencies", "Xu & tiền tệ",
                "Goblin Points for play time and the coins and items allowed as player shop prices.",
                "Goblin Point theo thời gian chơi, và coin, vật phẩm được dùng làm giá trong cửa hàng cá nhân.",
                ["cash-shop-catalog", "bank-topups", "onboarding-starter-kit"]),
            new("bank-topups", "profile", "oi-dollar", "Bank Top-ups", "Nạp qua ngân hàng",
                "Your bank accounts for VietQR top-ups; confirm players' transfers.",
                "Tài khoản ngân hàng nhận nạp VietQR; xác nhận chuyển khoản của người chơi.",
                ["topup-milestones", "cash-shop-catalog", "accounts"]),
            new("stripe", "profile", "oi-credit-card", "Stripe card payments", "Thanh toán thẻ Stripe",
                "Stripe Checkout for the website's coin packages (test cards).",
                "Stripe Checkout cho gói coin trên website (thẻ thử nghiệm).",
                ["bank-topups", "topup-milestones", "server-plan"]),
            new("topup-milestones", "profile", "oi-dollar", "Top-up Milestones", "Thưởng mốc nạp",
                "Configure cumulative VND top-up reward tiers and VietQR.",
                "Thiết lập mốc nạp tích lũy, thưởng và VietQR.",
                ["cash-shop-catalog", "gift-codes", "host-settings"]),
            new("server-plan", "profile", "oi-key", "Server plan", "Gói máy chủ",
                "Your plan and its limits: players at once and seasons; a paid plan raises them.",
                "Gói đang dùng và giới hạn: số người chơi cùng lúc và season; gói trả phí nâng các giới hạn này.",
                ["host-settings", "seasons", "server-control"])
                { SearchKeywords = "licence license giấy phép bản quyền trial dùng thử renew gia hạn upgrade nâng cấp" },
            new("team", "profile", "oi-people", "Team & Permissions", "Nhóm & Phân quyền",
                "Manage members, custom roles from templates, and API keys.",
                "Quản lý thành viên, vai trò tùy chỉnh từ mẫu và khóa API.",
                ["users", "api-keys", "host-profile"])
                { SectionEn = "Team & permissions", SectionVi = "Đội ngũ & phân quyền" },
            new("users", "profile", "oi-key", "Admin Users", "Tài khoản Admin",
                "Manage panel operator logins, roles, and 2FA enforcement.",
                "Quản lý tài khoản đăng nhập bảng điều khiển và phân quyền.",
                ["api-keys", "account/security", "audit"]),
            new("account/security", "profile", "oi-lock-locked", "2FA & Security", "Bảo mật 2 lớp (2FA)",
                "Set up authenticator two-factor security for your admin login.",
                "Thiết lập xác thực hai lớp cho tài khoản quản trị.",
                ["users", "api-keys", "audit"]),
            new("api-keys", "profile", "oi-share-boxed", "API Keys & MCP", "Khóa API & MCP",
                "Create scoped API tokens for website bridge and external tools.",
                "Tạo khóa API cho bridge website và công cụ tự động.",
                ["users", "audit", "host-settings"]),
            new("audit", "profile", "oi-clipboard", "Admin Audit", "Nhật ký quản trị",
                "Track every operator and API action recorded by the panel.",
                "Theo dõi mọi thao tác quản trị đã thực hiện.",
                ["activity-log", "api-keys", "users"]),
            // A player's bug report: answer it, reward them, send it to the developer.
            new("bug-reports", "profile", "oi-bug", "Bug Reports", "Báo lỗi",
                "Players' bug reports: answer, reward, send to the developer.",
                "Báo lỗi của người chơi: trả lời, thưởng, gửi nhà phát triển.",
                ["activity-log", "account-safety"])
                { SectionEn = "Reports", SectionVi = "Báo cáo" },
        ]),

        // ---- Spanning every season: the shared server's accounts, moderation, communications. ----
        new("shared", "oi-link-intact", "Shared (all seasons)", "Dùng chung (mọi mùa)",
        [
            new("accounts", "shared", "oi-person", "Accounts", "Tài khoản",
                "Search accounts, edit passwords, states, and characters.",
                "Tìm tài khoản, đổi mật khẩu, trạng thái và nhân vật.",
                ["logged-in", "account-safety", "activity-log"]),
            new("bans", "shared", "oi-ban", "Bans & Mutes", "Khóa & Cấm chat",
                "Ban accounts/characters/IPs, mute chat, and inspect expiry.",
                "Khóa tài khoản, nhân vật, IP và cấm chat.",
                ["accounts", "anti-cheat", "gm"]),
            new("news", "shared", "oi-document", "News & Announcements", "Tin tức & Thông báo",
                "Publish bilingual EN/VI announcements and login panel news.",
                "Đăng tin tức song ngữ Anh/Việt cho website và màn hình đăng nhập.",
                ["community", "event-alerts", "discord"]),
            new("email-settings", "shared", "oi-envelope-closed", "Website Email (SMTP)", "Email Website (SMTP)",
                "Configure encrypted SMTP mail credentials for website verification.",
                "Cấu hình máy chủ gửi email SMTP mã hóa cho website.",
                ["host-settings", "account/security", "users"]),
            new("discord", "shared", "oi-chat", "Discord Bridge", "Kết nối Discord",
                "Connect Discord bot webhook and channel announcements.",
                "Kết nối bot Discord để đồng bộ chat và thông báo.",
                ["community", "event-alerts", "plugins"]),
        ]),

        // ---- One season's database: the characters, monsters and rules of the season being edited. ----
        new("players", "oi-people", "Players (this season)", "Người chơi (mùa này)",
        [
            new("character-tools", "players", "oi-person", "Character Tools", "Công cụ nhân vật",
                "Teleport, restore, rename, and adjust character stats safely.",
                "Dịch chuyển, khôi phục, đổi tên và chỉnh chỉ số nhân vật.",
                ["accounts", "gm", "bans"]),
            new("guilds", "players", "oi-flag", "Guilds", "Bang hội",
                "Inspect guilds, alliances, and membership.",
                "Xem bang hội, liên minh và thành viên.",
                ["guilds-levels-ladder", "castle-siege", "leaderboards"]),
            // The ranking lists themselves; their rules and texts live in In-Game Rankings & Add Stats.
            new("leaderboards", "players", "oi-badge", "Leaderboards", "Bảng xếp hạng",
                "View live character levels, resets, and guilds.",
                "Xem bảng xếp hạng cấp, reset và bang hội.",
                ["rankings-settings", "resets-relife", "top-races"]),
            new("chat-log", "players", "oi-chat", "Chat Log", "Nhật ký chat",
                "Live realm chat history with search and filters.",
                "Lịch sử chat trong game theo thời gian thực.",
                ["banned-words", "logged-in", "accounts"]),
            new("banned-words", "players", "oi-ban", "Banned Words", "Lọc từ cấm",
                "EN/VI profanity filter for chat, names, and guilds.",
                "Lọc từ nhạy cảm EN/VI khi chat và đặt tên.",
                ["chat-log", "anti-cheat", "accounts"]),
            new("activity-log", "players", "oi-list", "Activity Log", "Nhật ký hoạt động",
                "Per-player trades, coins, drops, mixes, and resets timeline.",
                "Nhật ký giao dịch, coin, rớt đồ, quay đồ và reset.",
                ["economy-dashboard", "account-safety", "audit"]),
            new("account-safety", "players", "oi-lock-locked", "Account Safety", "Bảo mật tài khoản",
                "Second password (vault PIN), item lock, and login/trade audit.",
                "Mật khẩu cấp 2, khóa đồ và lịch sử đăng nhập/giao dịch.",
                ["accounts", "market", "activity-log"]),
            new("anti-cheat", "players", "oi-warning", "Anti-Cheat", "Chống gian lận",
                "Configure attack speed, movement speed, and packet guard thresholds.",
                "Thiết lập ngưỡng kiểm tra tốc độ đánh, di chuyển và gói tin.",
                ["banned-words", "crash-watch", "accounts"]),
            new("duplicate-items", "players", "oi-warning", "Duplicate Items", "Đồ nhân bản",
                "Items sharing one serial: frozen until you decide.",
                "Vật phẩm trùng serial: đóng băng tới khi bạn quyết định.",
                ["account-safety", "activity-log", "market"]),
            new("gm", "players", "oi-badge", "GM Manager", "Quản lý GM",
                "Assign Game Master flags, command scopes, and GM activity.",
                "Phân quyền Game Master và theo dõi lệnh GM.",
                ["accounts", "bans", "chat-commands"]),
        ]),

        new("shops", "oi-cart", "Shops & trading", "Cửa hàng & giao dịch",
        [
            new("cash-shop-catalog", "shops", "oi-credit-card", "Cash Shop Catalog", "Danh mục Cash Shop",
                "Manage in-game X shop items, coin prices, and limits.",
                "Quản lý gói Cash Shop X, giá coin và giới hạn.",
                ["topup-milestones", "accounts", "merchants"]),
            new("market", "shops", "oi-basket", "Item Market", "Chợ vật phẩm",
                "Monitor F6 web & NPC item marketplace listings and fees.",
                "Quản lý chợ vật phẩm F6, thuế và danh sách bán.",
                ["escrow-contracts", "economy-dashboard", "account-safety"]),
            new("escrow-contracts", "shops", "oi-briefcase", "Escrow Contracts", "Giao dịch trung gian",
                "Manage Shift+F6 escrow contracts, holds, and dispute resolution.",
                "Quản lý hợp đồng giao dịch trung gian Shift+F6 và tranh chấp.",
                ["market", "account-safety", "activity-log"]),
            new("jewel-bank", "shops", "oi-box", "Jewel Bank", "Ngân hàng ngọc",
                "Configure F7 shared jewel storage, fees, and master skill clears.",
                "Cấu hình Ngân hàng ngọc F7, phí và tẩy điểm master.",
                ["resets-relife", "leftovers", "economy-dashboard"]),
            new("off-trade", "shops", "oi-dollar", "Offline Trade", "Bán hàng offline",
                "Configure /offtrade Zen or coin personal stores while offline.",
                "Cấu hình cửa hàng cá nhân /offtrade treo máy offline.",
                ["market", "qol-settings", "account-safety"]),
            new("vip", "shops", "oi-star", "VIP Tiers & Coins", "Gói VIP & Xu",
                "Configure VIP Bronze/Silver/Gold tiers, EXP/Zen boosts, and daily coins.",
                "Cấu hình gói VIP Đồng/Bạc/Vàng, hệ số EXP/Zen và xu hàng ngày.",
                ["servers", "cash-shop-catalog", "topup-milestones"]),
        ]),

        new("events", "oi-star", "Events & rewards", "Sự kiện & phần thưởng",
        [
            new("timetable", "events", "oi-calendar", "Timetable", "Lịch sự kiện",
                "Configure H event calendar, invasions, and alerts in Sydney time.",
                "Cấu hình lịch sự kiện phím H và xâm lăng theo giờ Sydney.",
                ["event-alerts", "s6-events", "world-bosses-rankings"]),
            new("event-alerts", "events", "oi-bell", "Event Alerts", "Thông báo sự kiện",
                "Manage Web Push VAPID notifications and Discord event posts.",
                "Quản lý thông báo đẩy Web Push và Discord cho sự kiện.",
                ["timetable", "discord", "world-bosses-rankings"]),
            new("server-announcements", "events", "oi-bullhorn", "Server announcements", "Thông báo máy chủ",
                "Messages shown in game to every player in turn, on a schedule.",
                "Thông báo hiện lần lượt trong game cho mọi người chơi theo chu kỳ.",
                ["news", "event-alerts", "timetable"]),
            new("castle-siege", "events", "oi-shield", "Castle Siege", "Công Thành Chiến",
                "Schedule Castle Siege stages, guilds, and siege rewards.",
                "Lịch trình Công Thành Chiến, bang đăng ký và thưởng.",
                ["guilds-levels-ladder", "s6-events", "timetable"]),
            new("s6-events", "events", "oi-timer", "S6 Events & Chaos Castle", "Sự kiện S6 & Boss",
                "Tune Blood Castle, Devil Square, Chaos Castle, and Illusions.",
                "Tùy chỉnh BC, DV, CC, Huyết Lâu và phần thưởng.",
                ["timetable", "world-bosses-rankings", "rate-tuning"]),
            new("s9-events", "events", "oi-fire", "S9 Events & Uruk", "Sự kiện S9 & Núi Uruk",
                "Configure Acheron Guardian, Arca Battle, Chaos Castle Survival, Tormented Square, Invasions, and Uruk Mountain.",
                "Cấu hình Hộ Vệ Acheron, Chiến Trường Arca, Hỗn Nguyên Lâu Sinh Tồn, Quảng Trường Đau Khổ, Xâm Lăng và Núi Uruk.",
                ["s6-events", "timetable", "world-bosses-rankings"]),
            new("arena", "events", "oi-shield", "Arena Characters & Battles", "Nhân vật & trận Đấu trường",
                "Arena characters per class (level, stats, gear, balance), 5v5 and battle royale settings.",
                "Nhân vật Đấu trường theo lớp (cấp, chỉ số, đồ, cân bằng), cài đặt 5v5 và đấu sinh tồn.",
                ["top-races", "servers", "leaderboards"]),
            new("world-bosses-rankings", "events", "oi-bolt", "World Bosses & Weekly Coins", "Boss thế giới & Đua tuần",
                "Configure custom boss spawns, damages, and weekly rewards.",
                "Cấu hình Boss thế giới, sát thương và thưởng tuần.",
                ["timetable", "top-races", "mounts"]),
            new("top-races", "events", "oi-bar-chart", "Top Races", "Đua top",
                "Create daily, weekly, monthly, or custom date-range competitions.",
                "Tạo sự kiện đua top ngày, tuần, tháng hoặc ngày đặc biệt.",
                ["resets-relife", "leaderboards", "gift-codes"]),
            new("missions-rewards", "events", "oi-task", "Missions & Coins", "Nhiệm vụ & Xu",
                "Configure J daily/weekly missions, streaks, and online coin caps.",
                "Thiết lập nhiệm vụ ngày/tuần, chuỗi và giới hạn coin mỗi ngày.",
                ["onboarding-starter-kit", "gift-codes", "community"]),
            new("onboarding-starter-kit", "events", "oi-flag", "Onboarding & Starter Kit", "Tân thủ & Quà khởi đầu",
                "Configure Y new-player tutorial steps and starter gear.",
                "Thiết lập hướng dẫn tân thủ phím Y và trang bị khởi đầu.",
                ["missions-rewards", "buffer-npc", "gift-codes"]),
            new("community", "events", "oi-comment-square", "Community & Zalo/Discord", "Cộng đồng Discord/Zalo",
                "Manage K community events, Discord/Zalo coin approvals, and feed.",
                "Duyệt thưởng Zalo/Discord, sự kiện K và tin nổi bật.",
                ["discord", "gift-codes", "event-alerts"]),
            new("guilds-levels-ladder", "events", "oi-people", "Guild Levels & Ladder", "Cấp bang hội & Xếp hạng",
                "Configure guild buffs, XP sources, and weekly Monday prizes.",
                "Thiết lập cấp bang, buff thành viên và thưởng tuần thứ Hai.",
                ["guilds", "castle-siege", "world-bosses-rankings"]),
            new("lucky-number", "events", "oi-random", "Daily Lucky Number", "Con số may mắn",
                "Configure daily lottery tickets, pot shares, and Sydney draws.",
                "Thiết lập xổ số may mắn hằng ngày theo giờ Sydney.",
                ["community", "gift-codes", "topup-milestones"]),
            new("season-plan", "events", "oi-spreadsheet", "Season Plan", "Lộ trình mùa giải",
                "Stage progressive feature unlocks (+9 -> Master -> C3 Wings).",
                "Mở khóa tính năng theo từng giai đoạn mùa giải.",
                ["catchup", "content-activation", "worlds"]),
            new("gift-codes", "events", "oi-tag", "Gift Codes", "Gift Code",
                "Generate single/batch promo codes with EN/VI rules and items.",
                "Tạo mã quà tặng đơn hoặc hàng loạt kèm điều kiện & vật phẩm.",
                ["topup-milestones", "missions-rewards", "community"]),
            new("gift-box", "events", "oi-inbox", "Gift Box & Mail", "Hòm quà & Thư",
                "Send in-game item/Zen/coin packages to players' Gift Box.",
                "Gửi thư kèm vật phẩm, Zen và coin vào Hòm quà người chơi.",
                ["gift-codes", "missions-rewards", "accounts"]),
        ]),

        new("rules", "oi-shield", "Game rules", "Luật chơi",
        [
            new("servers", "rules", "oi-project", "Servers & Rates", "Máy chủ & Tỉ lệ",
                "Start/stop realms, VIP-only locks, and EXP/Drop/Zen rates.",
                "Bật/tắt máy chủ, khóa phòng VIP và tỉ lệ EXP/Drop/Zen.",
                ["", "worlds", "rate-tuning"]),
            new("rate-tuning", "rules", "oi-dial", "Rate & Balance Tuning", "Cân chỉnh tỉ lệ ngọc & sát thương",
                "Jewel of Soul/Life rates, the Chaos mix broadcast, the Zen drop multiplier and per-class damage.",
                "Tỉ lệ Ngọc Tâm Linh/Sinh Mệnh, thông báo ép Chaos, hệ số rớt Zen và sát thương theo phái.",
                ["servers", "s6-events", "gameplay-rules"]),
            new("gameplay-rules", "rules", "oi-shield", "Gameplay Rules", "Luật chơi chung",
                "Adjust PK limits, helper rules, party EXP, and core combat rules.",
                "Quy tắc PK, tổ đội, hỗ trợ và chiến đấu cốt lõi.",
                ["rate-tuning", "anti-cheat", "qol-settings"]),
            new("catchup", "rules", "oi-arrow-top", "Catch-up Cap", "Giới hạn đuổi kịp",
                "Set daily top level/reset caps and underdog EXP boosts.",
                "Giới hạn cấp/reset hằng ngày và hệ số EXP hỗ trợ người mới.",
                ["season-plan", "resets-relife", "rate-tuning"]),
            new("resets-relife", "rules", "oi-loop-circular", "Resets & Relife", "Reset & Relife",
                "Configure reset tiers, relife rules, and offline /uythac auto-reset.",
                "Cấu hình mức Reset, Relife và ủy thác tự reset.",
                ["rankings-settings", "top-races", "jewel-bank"]),
            new("stat-reset", "rules", "oi-reload", "Stat reset", "Tẩy điểm",
                "Let players redistribute their stat points with /resetstats, and what it costs.",
                "Cho người chơi cộng lại điểm chỉ số bằng /resetstats, và chi phí.",
                ["resets-relife", "jewel-bank", "rankings-settings"]),
            new("party-options", "rules", "oi-link-intact", "Party Options & Spots", "Tổ đội & Bãi săn",
                "Manage /partypass auto-rejoin and preset P hunting spots.",
                "Quản lý mật khẩu tổ đội /partypass và danh sách bãi săn.",
                ["teleport-npc", "buffer-npc", "qol-settings"]),
            new("qol-settings", "rules", "oi-wrench", "QoL & Auto-Play", "Tiện ích & Tự đánh",
                "Adjust the auto-play helper's extras, Zen fees, and client convenience.",
                "Điều chỉnh Auto Helper, phí Zen và tiện ích người chơi.",
                ["off-trade", "party-options", "rate-tuning"]),
            new("ultimate-autoplay", "rules", "oi-bolt", "Ultimate Autoplay", "Autoplay Toàn Diện",
                "Switch Ultimate Autoplay features Off, Free, or VIP Only (Alt+Z).",
                "Bật/tắt và phân quyền Miễn phí / VIP cho từng tính năng Autoplay Toàn Diện.",
                ["qol-settings", "vip", "jewel-bank"]),
            new("rankings-settings", "rules", "oi-list-rich", "In-Game Rankings & Add Stats", "BXH & Cộng điểm nhanh",
                "Toggle Shift+R live rankings window and Shift+A bulk stat add.",
                "Bật/tắt bảng xếp hạng Shift+R và cộng điểm nhanh Shift+A.",
                ["leaderboards", "resets-relife", "custom-ranks"]),
            new("custom-ranks", "rules", "oi-star", "Custom Ranks & Titles", "Danh hiệu tùy chỉnh",
                "Define unlockable EN/VI nameplate titles and attribute bonuses.",
                "Tạo danh hiệu hiển thị cạnh tên nhân vật và chỉ số cộng thêm.",
                ["rankings-settings", "marriage", "accounts"]),
            new("chat-commands", "rules", "oi-terminal", "Chat Commands", "Lệnh chat",
                "Inspect available player and GM slash commands.",
                "Xem danh sách lệnh chat của người chơi và GM.",
                ["plugins", "admin-guide", "banned-words"]),
            new("marriage", "rules", "oi-heart", "Marriage", "Kết hôn",
                "Configure /marry Devias ceremony, couples buffs, and web list.",
                "Cấu hình kết hôn tại Devias, buff cặp đôi và bảng công khai.",
                ["custom-ranks", "party-options", "community"]),
            new("mounts", "rules", "oi-badge", "Mount Chain", "Chuỗi thú cưỡi",
                "Configure Golden Boss shards and Shift+U mount upgrades.",
                "Rơi mảnh từ Boss Hoàng Kim và nâng cấp thú cưỡi Shift+U.",
                ["world-bosses-rankings", "leftovers", "item-definitions"]),
            new("content-activation", "rules", "oi-circle-check", "Content Activation", "Kích hoạt tính năng",
                "Quickly enable/disable major Season 6 maps, classes, and systems.",
                "Bật/tắt nhanh các bản đồ, lớp nhân vật và hệ thống Season 6.",
                ["setup", "season-plan", "plugins"]),
        ]),

        new("items", "oi-box", "Items & crafting", "Vật phẩm & chế tạo",
        [
            new("item-definitions", "items", "oi-tag", "Item Definitions", "Định nghĩa vật phẩm",
                "Create/edit items, EN/VI tooltips, glow colors, and stats.",
                "Thêm/sửa vật phẩm, mô tả EN/VI, màu phát sáng và chỉ số.",
                ["edit-item-drops", "merchants", "fixed-options"]),
            new("edit-item-drops", "items", "oi-data-transfer-download", "Item Drops", "Tỉ lệ rớt vật phẩm",
                "Manage monster and map item drop pools and percentages.",
                "Quản lý nhóm rơi đồ theo quái và bản đồ.",
                ["item-definitions", "fixed-options", "rate-tuning"]),
            new("fixed-options", "items", "oi-pin", "Fixed Item Options", "Tùy chọn đồ cố định",
                "Pin Skill, Luck, Excellent, or level options on specific drops.",
                "Cố định dòng Tuyệt Hảo, May Mắn, Tuyệt Chiêu cho đồ rơi.",
                ["edit-item-drops", "item-definitions", "vault-chaos-rewards"]),
            new("talismans", "items", "oi-aperture", "Talismans & Figurines", "Bùa & Tượng cộng chỉ số",
                "Define passive inventory talismans and stat-grant scrolls.",
                "Tạo bùa tăng chỉ số khi mang trong túi và sách cộng điểm.",
                ["item-definitions", "custom-ranks", "cash-shop-catalog"]),
            new("vault-chaos-rewards", "items", "oi-beaker", "Chaos Machine & Rewards", "Máy Chaos & Thưởng sự kiện",
                "Adjust Chaos mix success rates, multi-vaults, and event chests.",
                "Chỉnh tỉ lệ xoay Chaos, rương mở rộng và thưởng sự kiện.",
                ["s6-events", "leftovers", "fixed-options"]),
            new("leftovers", "items", "oi-reload", "Combining Leftovers", "Đổi đồ dư & Nâng hộp",
                "Set box upgrade recipes and surplus item exchange rewards.",
                "Công thức nâng cấp hộp F10 và gói đổi nguyên liệu dư.",
                ["mounts", "jewel-bank", "vault-chaos-rewards"]),
            new("s9-systems", "items", "oi-star", "S9 Systems (Muun / Pentagram)", "Hệ thống S9 (Muun / Ngũ Hành)",
                "Configure Muun pets, Pentagram elemental combat, S9 skills 618-621, 330 Master cap, and S9 Minimap.",
                "Cấu hình Muun, Ngũ Hành Pentagram, kỹ năng 618-621, Master cấp 330 và Minimap S9.",
                ["accounts", "rate-tuning", "gameplay-rules"]),
        ]),

        new("skills", "oi-bolt", "Skills & classes", "Kỹ năng & lớp", []),

        new("world", "oi-map", "World & NPCs", "Bản đồ & NPC",
        [
            new("worlds", "world", "oi-globe", "Worlds", "Thế giới (Multi-World)",
                "Configure worlds, opening dates, and isolated saves.",
                "Cấu hình nhiều cụm máy chủ và ngày khai mở.",
                ["servers", "setup", "import-server"]),
            new("world-editor", "world", "oi-layers", "3D World Editor", "Trình sửa thế giới 3D",
                "Edit 3D map objects, foliage, and props interactively.",
                "Chỉnh sửa mô hình vật thể 3D trên từng bản đồ.",
                ["map-editor", "terrain-editor", "worlds"]),
            new("map-editor", "world", "oi-grid-four-up", "Map Spawn Editor", "Chỉnh sửa quái bản đồ",
                "Place monster spawns and NPC positions on 2D map grids.",
                "Chỉnh sửa vị trí quái và NPC trên bản đồ 2D.",
                ["world-editor", "terrain-editor", "teleport-npc"]),
            new("terrain-editor", "world", "oi-brush", "Terrain Safezone & Walk Map", "Vùng an toàn & Địa hình",
                "Paint safe zones, obstacles, and walkable terrain flags.",
                "Chỉnh vùng an toàn, vật cản và ô di chuyển được.",
                ["map-editor", "world-editor", "worlds"]),
            new("merchants", "world", "oi-cart", "Merchant Stores", "Cửa hàng NPC",
                "Edit NPC shop tabs and item stocks cleanly.",
                "Chỉnh sửa gian hàng và vật phẩm NPC.",
                ["item-definitions", "cash-shop-catalog", "edit-item-drops"]),
            new("buffer-npc", "world", "oi-plus", "Buffer NPC", "NPC Hỗ trợ (Elf)",
                "Configure starter buff level caps, durations, and NPC numbers.",
                "Cấu hình giới hạn cấp nhận buff Elf và thời gian hiệu lực.",
                ["onboarding-starter-kit", "teleport-npc", "party-options"]),
            new("teleport-npc", "world", "oi-map-marker", "Teleport NPC", "NPC Dịch chuyển",
                "Edit custom warp gates, Zen costs, VIP, and PK checks.",
                "Thiết lập điểm dịch chuyển, phí Zen, điều kiện VIP và PK.",
                ["party-options", "world-editor", "servers"]),
            new("monster-strength", "world", "oi-bolt", "Monster strength", "Sức mạnh quái vật",
                "Make every monster stronger by a percentage of its damage, defense and health.",
                "Làm mọi quái mạnh hơn theo phần trăm sát thương, phòng thủ và máu.",
                ["map-editor", "world-bosses-rankings", "servers"]),
        ]),

        new("system", "oi-cog", "System", "Hệ thống",
        [
            new("seasons", "system", "oi-globe", "Seasons & Worlds", "Các Season & Thế giới",
                "Enable Season 9 and Arena alongside Season 6.3 and inspect ports.",
                "Bật/tắt Season 9 và Arena cùng Season 6.3 và xem cổng.",
                ["host-settings", "season-plan", "setup"]),
            new("host-settings", "system", "oi-wrench", "Host & VietQR Settings", "Cài đặt Host & VietQR",
                "Edit centralized ports, DB connection, SMTP email, and VietQR.",
                "Cấu hình cổng, PostgreSQL, SMTP gửi email và ngân hàng VietQR.",
                ["crash-watch", "topup-milestones", "setup"]),
            new("updates", "system", "oi-data-transfer-download", "Updates", "Cập nhật",
                "Update RENVOLOR (only the changed files) and apply the built-in updates of this season's game data.",
                "Cập nhật RENVOLOR (chỉ tải file đã đổi) và áp dụng bản cập nhật có sẵn cho dữ liệu game của mùa này.",
                ["config-captions", "setup", "servers"]),
            new("crash-watch", "system", "oi-warning", "Crash Watch", "Giám sát sự cố",
                "Inspect unexpected process exits, restart history, and logs.",
                "Theo dõi sự cố dừng server bất thường và tự khởi động lại.",
                ["host-settings", "server-logs", "maintenance-tools"]),
            new("maintenance-tools", "system", "oi-wrench", "Maintenance Tools", "Công cụ bảo trì",
                "Preview cleanup tasks, clear locks, and run admin fixes.",
                "Xem trước và chạy công cụ bảo trì dữ liệu có lưu nhật ký.",
                ["state-retention", "db-log-retention", "crash-watch"]),
            new("state-retention", "system", "oi-layers", "State Retention & Backups", "Sao lưu & Lưu trữ",
                "Manage rolling GFS backups, state retention, and recovery.",
                "Quản lý lịch sao lưu tự động GFS và lưu trữ trạng thái.",
                ["db-log-retention", "maintenance-tools", "host-settings"]),
            new("db-log-retention", "system", "oi-hard-drive", "DB Log Retention", "Dọn nhật ký DB",
                "Configure log archival, vacuum schedules, and disk thresholds.",
                "Cấu hình dọn dẹp nhật ký CSDL và kiểm tra dung lượng đĩa.",
                ["state-retention", "server-logs", "audit"]),
            new("server-logs", "system", "oi-terminal", "Logs", "Nhật ký",
                "The launcher's, game server's and database's logs live, every log file to read or download.",
                "Log trực tiếp của chương trình khởi động, máy chủ game và cơ sở dữ liệu, mọi tệp log để đọc hoặc tải.",
                ["logging-configuration", "crash-watch", "db-log-retention"]),
            new("connection-limits", "system", "oi-transfer", "Connection limits", "Giới hạn kết nối",
                "Game clients per IP address and the login timeout.",
                "Số client game mỗi địa chỉ IP và thời gian chờ đăng nhập.",
                ["anti-cheat", "bans", "host-settings"]),
            new("import-server", "system", "oi-cloud-upload", "Import Another Server", "Nhập dữ liệu máy chủ khác",
                "Dry-run and import accounts, characters, shops, and drops safely.",
                "Xem thử và nhập tài khoản, nhân vật, shop từ máy chủ cũ.",
                ["worlds", "setup", "maintenance-tools"]),
            new("plugins", "system", "oi-puzzle-piece", "Plug-ins", "Quản lý Plug-in",
                "Enable/disable server extensions and edit raw plug-in JSON.",
                "Bật/tắt các plug-in mở rộng và sửa cấu hình chi tiết.",
                ["chat-commands", "content-activation", "host-settings"]),
            new("setup", "system", "oi-cog", "Setup & Initialization", "Khởi tạo dữ liệu",
                "Install database versions (0.75 / Season 6) and seed data.",
                "Cài đặt dữ liệu ban đầu và phiên bản Season 6.",
                ["updates", "worlds", "admin-guide"])
                { SectionEn = "Developer tools", SectionVi = "Công cụ nhà phát triển" },
            new("logging-configuration", "system", "oi-signal", "Logging Levels", "Cấu hình mức log",
                "Adjust Serilog verbosity per subsystem.",
                "Tùy chỉnh mức độ ghi nhận log theo từng phân hệ.",
                ["server-logs", "network-analyzer", "host-settings"]),
            new("network-analyzer", "system", "oi-pulse", "Packet Analyzer", "Phân tích gói tin",
                "Inspect live/archived packets sent between client and server.",
                "Theo dõi gói tin trực tiếp giữa web client và game server.",
                ["chat-commands", "server-logs", "servers"]),
            new("config-captions", "system", "oi-globe", "Translations & Captions", "Dịch thuật cấu hình",
                "Link or refresh bilingual captions across game items/maps.",
                "Cập nhật và đồng bộ bản dịch vật phẩm, bản đồ.",
                ["updates", "item-definitions", "admin-guide"]),
            new("create-game-server", "system", "oi-plus", "Create Game Server", "Tạo Game Server mới",
                "Create a new game server instance definition.",
                "Tạo cấu hình máy chủ trò chơi mới.",
                ["servers", "worlds", "setup"]),
            new("create-connect-server", "system", "oi-plus", "Create Connect Server", "Tạo Connect Server mới",
                "Create a new connect server gateway definition.",
                "Tạo cấu hình cổng kết nối Connect Server mới.",
                ["servers", "create-game-server", "setup"]),
        ]),

        new("help", "oi-book", "Help", "Trợ giúp",
        [
            new("admin-guide", "help", "oi-book", "Admin Guide & Recipes", "Cẩm nang quản trị",
                "Searchable host manual with step-by-step configuration recipes.",
                "Tài liệu quản trị có tìm kiếm và các công thức thao tác nhanh.",
                ["", "setup", "import-server"])
        ]),
    ];

    /// Sections that belong to every season rather than the one being edited.
    private static readonly HashSet<string> SharedGroups = new(StringComparer.Ordinal)
    {
        "profile", "shared", "help",
    };

    /// Pages whose scope differs from the one their group gives them.
    private static readonly Dictionary<string, AdminNavScope> ScopeOverrides = new(StringComparer.OrdinalIgnoreCase)
    {
        // One for the whole host.
        ["server-control"] = AdminNavScope.Shared,
        ["seasons"] = AdminNavScope.Shared,
        ["host-settings"] = AdminNavScope.Shared,
        ["crash-watch"] = AdminNavScope.Shared,
        ["server-logs"] = AdminNavScope.Shared,
        ["logging-configuration"] = AdminNavScope.Shared,

        // Stand in the profile group, but belong to the season being edited.
        ["topup-milestones"] = AdminNavScope.ThisSeason,
        ["coins-currencies"] = AdminNavScope.ThisSeason,
    };

    /// Pages that only make sense on seasons that carry them, mapped to those seasons.
    private static readonly Dictionary<string, (string[] Seasons, bool HiddenOnOtherSeasons)> SeasonOnly = new(StringComparer.OrdinalIgnoreCase)
    {
        ["arena"] = (new[] { "arena" }, true),
        ["s9-systems"] = (new[] { "s9" }, true),
        ["mounts"] = (new[] { "s6", "s9" }, true),
        ["s9-events"] = (new[] { "s9" }, false),
    };

    /// <summary>
    /// Builds the groups that the rest of the class reads, using with-expressions to produce new
    /// groups whose entries have been through WithScope. CatalogGroups itself keeps the unscoped
    /// entries and is not read again. ToList materializes the result once, so WithScope runs
    /// exactly once per entry, during type initialization, rather than on every access. This
    /// initializer must stay below SharedGroups, ScopeOverrides and SeasonOnly. Static fields
    /// initialize in textual order, and WithScope would otherwise find those tables still null and
    /// fail the type's initialization.
    /// </summary>
    private static readonly IReadOnlyList<AdminNavGroup> GroupList = CatalogGroups
        .Select(g => g with { Entries = g.Entries.Select(e => WithScope(e, g.Id)).ToList() })
        .ToList();

    /// <summary>
    /// Flattens the scoped groups in order, so this list depends on GroupList already being built.
    /// It must therefore stay below GroupList and above EntriesByRoute, which is built from it.
    /// Groups without pages, such as skills, contribute nothing. Every entry from every group is
    /// present here, so Search and the route index cover the whole catalog.
    /// </summary>
    private static readonly IReadOnlyList<AdminNavEntry> AllEntries = GroupList.SelectMany(g => g.Entries).ToList();

    /// <summary>
    /// The route becomes the dictionary key, which makes the route each page's identity.
    /// ToDictionary throws ArgumentException on a duplicate key. Because the comparer ignores case,
    /// two routes that differ only in letter case also count as duplicates. Adding a page with a
    /// route that already exists therefore makes the whole class fail to initialize, and every
    /// member becomes unusable, instead of one page silently shadowing the other. Lookups through
    /// this index also ignore case, matching the comparer used by ScopeOverrides and SeasonOnly.
    /// </summary>
    private static readonly Dictionary<string, AdminNavEntry> EntriesByRoute = AllEntries
        .ToDictionary(e => e.Route, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Where a page stands. The scope is derived from the group that holds the page: the profile, shared
    /// and help sections are shared, everything else belongs to the season being edited. Pages listed in
    /// the overrides take the scope given there; pages that only make sense on some seasons say so.
    /// </summary>
    private static AdminNavEntry WithScope(AdminNavEntry entry, string groupId)
    {
        // An override always wins over the group's default, so a page can be moved between groups
        // without losing a deliberately set scope. For example, "topup-milestones" sits in the
        // profile group, which SharedGroups marks as shared, yet resolves to ThisSeason.
        // "host-settings" sits in the system group, which is not shared, yet resolves to Shared.
        // Without an override, "accounts" in the shared group is Shared and "guilds" in players is
        // ThisSeason. Override keys ignore case, but group ids are matched ordinally. An override
        // key that matches no route is simply never used.
        AdminNavScope scope = ScopeOverrides.TryGetValue(entry.Route, out AdminNavScope overridden)
            ? overridden
            : SharedGroups.Contains(groupId) ? AdminNavScope.Shared : AdminNavScope.ThisSeason;

        // Only routes listed in SeasonOnly get OnlySeasons and HiddenOnOtherSeasons set here.
        // Every other entry keeps whatever values it already carries, and only its Scope is set.
        // For example, "mounts" becomes limited to "s6" and "s9" and is flagged as hidden on other
        // seasons. "s9-events" is limited to "s9" with the hidden flag false, so on other seasons
        // it keeps its place in the listing, while the restriction remains available to the code
        // that reads it. Both branches return a copy made with a with-expression and leave the
        // catalog's entry as written.
        return SeasonOnly.TryGetValue(entry.Route, out var only)
            ? entry with { Scope = scope, OnlySeasons = only.Seasons, HiddenOnOtherSeasons = only.HiddenOnOtherSeasons }
            : entry with { Scope = scope };
    }
}
