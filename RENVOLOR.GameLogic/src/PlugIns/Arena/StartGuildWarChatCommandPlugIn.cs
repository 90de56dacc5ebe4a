/*
 * Handles the /startguildwar chat command, declared for level-3 game masters: it checks that arena
 * rules are active and the arena plug-in is found, reads an optional delay in seconds, refuses
 * while a guild war is busy, and otherwise has the arena's GuildWar force-start sign-up with that
 * delay. All replies go to the issuing player in Vietnamese or English by culture.
 */
using System.Globalization;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Arena
{
    /// <summary>
    /// Game master command that opens a guild-war sign-up window in the Arena.
    /// <code>/startguildwar [seconds]   // default 120s, clamped to 10..3600</code>
    /// </summary>
    [System.Runtime.InteropServices.Guid("9B4E7F12-3C68-4D2A-A51E-7D0F8C3B6E49")]
    [PlugIn]
    [System.ComponentModel.DataAnnotations.Display(Name = "StartGuildWarChatCommandPlugIn_Name", Description = "StartGuildWarChatCommandPlugIn_Description", ResourceType = typeof(Properties.PlugInResources))]
    [ChatCommandHelp("/startguildwar", CharacterStatus.GameMasterLevel3)]
    public sealed class StartGuildWarChatCommandPlugIn : IChatCommandPlugIn
    {
        private const string Command = "/startguildwar";

        public string Key => Command;
        public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMasterLevel3;

        public async ValueTask HandleCommandAsync(Player player, string command)
        {
            // The language check ignores case, so any casing of "vi" selects Vietnamese replies.
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            if (!ArenaRules.Active || ArenaPlugIn.Get(player.GameContext) is not { } arena)
            {
                await player.ShowBlueMessageAsync(vi ? "Lệnh này chỉ dùng trong Đấu trường." : "This command works in the Arena only.").ConfigureAwait(false);
                return;
            }

            // Only the second token is read: a missing or non-integer value gives 120,
            // "/startguildwar 5" gives 10 and "/startguildwar 9999" gives 3600; further tokens are
            // ignored.
            var parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var seconds = parts.Length > 1 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)
                ? Math.Clamp(value, 10, 3600) : 120;

            // While a war is busy a new start is refused and the running war is left as it is.
            if (arena.GuildWar.Busy)
            {
                await player.ShowBlueMessageAsync(vi ? "Đang có bang chiến." : "A guild war is being fought.").ConfigureAwait(false);
                return;
            }

            // The delay is passed with the current UTC time as its reference point.
            arena.GuildWar.ForceStart(TimeSpan.FromSeconds(seconds), DateTime.UtcNow);
            await player.ShowBlueMessageAsync(vi ? $"Đã mở đăng ký bang chiến; bắt đầu sau {seconds} giây." : $"Guild war sign-up opened; it starts in {seconds} seconds.").ConfigureAwait(false);
        }
    }
}
