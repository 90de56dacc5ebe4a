/*
 * Looks up a short introduction for a side-menu group and returns it in Vietnamese or English. For
 * returns null when the id is null or not a key. A key matches only an identical string, because
 * the dictionary compares ordinally and so is case-sensitive. When the current UI culture's
 * two-letter language name is "vi" in any letter case, the Vietnamese text is returned; every
 * other language, German and Chinese included, gets the English text. GroupIds exposes the same
 * dictionary keys, so it lists exactly the ids for which For returns a non-null text.
 */
using System.Collections.Generic;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Services
{
    /// <summary>
    /// Plain language introductions that explain each area of the side menu, so an administrator knows what a page is
    /// for before opening it. A group with no entry here simply shows no introduction.
    /// </summary>
    public static class AdminNavGroupIntros
    {
        /// <summary>
        /// Every group that carries an introduction, so the help page describes each one next to its pages.
        /// </summary>
        public static IEnumerable<string> GroupIds => Intros.Keys;

        /// <summary>
        /// Returns the introduction of a group in the language in effect, or <c>null</c> when it has none.
        /// </summary>
        /// <param name="groupId">The group identifier, such as <c>players</c>.</param>
        public static string? For(string? groupId) =>
            groupId is not null && Intros.TryGetValue(groupId, out var pair)
                ? (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals(
                        "vi", System.StringComparison.OrdinalIgnoreCase)
                    ? pair.Vi
                    : pair.En)
                : null;

        /// <summary>
        /// The introductions, in English and Vietnamese, keyed by group identifier.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, (string En, string Vi)> Intros =
            new Dictionary<string, (string En, string Vi)>(System.StringComparer.Ordinal)
            {
                // Each value is an (En, Vi) tuple that For picks from. The entries use the indexer
                // form of initializer, so a repeated key would silently replace the earlier text
                // rather than throw. For example, For("players") returns the Vietnamese text under
                // vi-VN and the English text under de-DE, while For("Players") returns null
                // because of the ordinal, case-sensitive match. A new group shows an introduction
                // only once a key equal to its id is added here, and adding the key also adds that
                // id to GroupIds.
                ["dashboard"] = (
                    "Dashboard: the state of the host at a glance. It shows players online, the servers and the "
                    + "economy, and lets you start, stop and back up. Look here first when something seems wrong.",
                    "Tổng quan: tình trạng máy chủ trong nháy mắt. Hiện người chơi online, các máy chủ và kinh tế, "
                    + "và cho phép bật, tắt, sao lưu. Xem ở đây trước khi có gì bất thường."),

                ["profile"] = (
                    "Admin profile & money: your server's name, website and logo, the money players pay, your "
                    + "server plan and who may use this panel. These settings count for every season.",
                    "Hồ sơ quản trị & tiền: tên máy chủ, website và logo, tiền người chơi nạp, gói máy chủ và ai "
                    + "được dùng trang quản trị. Các cài đặt này áp dụng cho mọi mùa."),

                ["shared"] = (
                    "Shared (all seasons): player accounts, bans, news, website email and the Discord bridge. They "
                    + "are kept once for every season, so a change here reaches all seasons at once.",
                    "Dùng chung (mọi mùa): tài khoản người chơi, khóa, tin tức, email website và cầu nối Discord. "
                    + "Chúng lưu một lần cho mọi mùa, nên thay đổi ở đây áp dụng cho tất cả các mùa cùng lúc."),

                ["players"] = (
                    "Players (this season): characters, guilds, chat, cheating and the tools to help or punish "
                    + "players. Changes affect only the season you have chosen at the top.",
                    "Người chơi (mùa này): nhân vật, bang hội, chat, gian lận và các công cụ hỗ trợ hoặc xử phạt "
                    + "người chơi. Thay đổi chỉ ảnh hưởng mùa đang chọn ở trên cùng."),

                ["shops"] = (
                    "Shops & trading: the cash shop, VIP, the item market, the jewel bank and trading between "
                    + "players. Prices and items here decide how players spend Zen and coins.",
                    "Cửa hàng & giao dịch: cash shop, VIP, chợ vật phẩm, ngân hàng ngọc và giao dịch giữa người "
                    + "chơi. Giá và vật phẩm ở đây quyết định người chơi tiêu Zen và coin thế nào."),

                ["events"] = (
                    "Events & rewards: timed events, announcements, missions and the rewards players earn. Use the "
                    + "timetable to see when each event runs.",
                    "Sự kiện & phần thưởng: sự kiện theo giờ, thông báo, nhiệm vụ và phần thưởng người chơi nhận. "
                    + "Dùng lịch sự kiện để xem khi nào mỗi sự kiện diễn ra."),

                ["rules"] = (
                    "Game rules: experience and drop rates, resets, PvP and the other rules of play of this season. "
                    + "Change them carefully on a live server; players notice at once.",
                    "Luật chơi: tỉ lệ kinh nghiệm và rớt đồ, reset, PvP và các luật chơi khác của mùa này. Thay đổi "
                    + "cẩn thận khi máy chủ đang chạy; người chơi thấy ngay."),

                ["items"] = (
                    "Items & crafting: the items of the game, their options, drops and the Chaos Machine mixes. "
                    + "Edits change the game data of this season.",
                    "Vật phẩm & chế tạo: vật phẩm trong game, dòng tùy chọn, rớt đồ và công thức Máy Chaos. Sửa ở "
                    + "đây thay đổi dữ liệu game của mùa này."),

                ["skills"] = (
                    "Skills & classes: the character classes, their skills and master skill trees. Edits change "
                    + "how every character of this season fights.",
                    "Kỹ năng & lớp: các lớp nhân vật, kỹ năng và cây kỹ năng master. Sửa ở đây thay đổi cách mọi "
                    + "nhân vật của mùa này chiến đấu."),

                ["world"] = (
                    "World & NPCs: maps, monster spawns, NPC shops and helpers, and monster strength. Edits change "
                    + "the world of this season; most count after the map's monsters respawn.",
                    "Bản đồ & NPC: bản đồ, điểm xuất hiện quái, cửa hàng và NPC hỗ trợ, và sức mạnh quái. Sửa ở "
                    + "đây thay đổi thế giới của mùa này; phần lớn có hiệu lực khi quái xuất hiện lại."),

                ["system"] = (
                    "System: seasons, host settings, updates, logs, backups and the developer tools. These keep "
                    + "the server running; most need an Administrator.",
                    "Hệ thống: các mùa, cài đặt máy chủ, cập nhật, nhật ký, sao lưu và công cụ nhà phát triển. Các "
                    + "trang này giữ máy chủ hoạt động; phần lớn cần Quản trị viên."),

                ["help"] = (
                    "Help: the admin guide with recipes for common tasks. Search it when you don't know where a "
                    + "setting is.",
                    "Trợ giúp: cẩm nang quản trị với hướng dẫn cho các việc thường gặp. Tìm trong đó khi không biết "
                    + "cài đặt nằm ở đâu."),
            };
    }
}
