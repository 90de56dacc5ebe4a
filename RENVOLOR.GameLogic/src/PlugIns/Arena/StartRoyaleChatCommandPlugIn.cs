/*
 * Handles the /startroyale chat command, declared for level-3 game masters: after confirming arena
 * rules are active and the arena plug-in is found, it reads an optional delay in seconds and,
 * unless a match is running, has the arena's Royale force-start sign-up with that delay. Replies
 * go to the issuing player in Vietnamese or English by culture.
 */
using System.Globalization;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Arena
{
    /// <summary>
    /// Game master command that opens a battle-royale sign-up window in the Arena.
    /// <code>/startroyale [seconds]   // default 120s, clamped to 10..3600</code>
    /// </summary>
    [System.Runtime.InteropServices.Guid("6C2D9A47-1E85-4B3F-9D70-A5E4C1B82F36")]
    [PlugIn]
    [System.ComponentModel.DataAnnotations.Display(Name = "StartRoyaleChatCommandPlugIn_Name", Description = "StartRoyaleChatCommandPlugIn_Description", ResourceType = typeof(Properties.PlugInResources))]
    [ChatCommandHelp("/startroyale", CharacterStatus.GameMasterLevel3)]
    public sealed class StartRoyaleChatCommandPlugIn : IChatCommandPlugIn
    {
        private const string Command = "/startroyale";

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

            // Only the second token counts: none or a non-integer gives 120, while "/startroyale
            // 3" gives 10 and "/startroyale 7200" gives 3600; further tokens are ignored.
            var parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var seconds = parts.Length > 1 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)
                ? Math.Clamp(value, 10, 3600) : 120;

            // A running match blocks a new start, so the match in progress keeps its timing.
            if (arena.Royale.Running)
            {
                await player.ShowBlueMessageAsync(vi ? "Đang có trận đấu sinh tồn." : "A battle royale is being fought.").ConfigureAwait(false);
                return;
            }

            // The delay is passed with the current UTC time as its reference point.
            arena.Royale.ForceStart(TimeSpan.FromSeconds(seconds), DateTime.UtcNow);
            await player.ShowBlueMessageAsync(vi ? $"Đã mở đăng ký đấu sinh tồn; trận bắt đầu sau {seconds} giây." : $"Battle royale sign-up opened; the match starts in {seconds} seconds.").ConfigureAwait(false);
        }
    }
}
