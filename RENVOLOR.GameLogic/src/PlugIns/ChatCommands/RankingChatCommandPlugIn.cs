/*
 * Answers the /rank chat command by first asking the player ranking plug-in to send its state to
 * the player, then reading up to five character ranking rows from a new player persistence context
 * and printing them as blue chat messages. Message text is Vietnamese or English, chosen from the
 * player's culture.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.GameLogic.PlugIns.PlayerRanking;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands
{
    /// <summary>
    /// PlugIn cho lệnh chat "/rank" để mở bảng xếp hạng trực tuyến.
    /// </summary>
    [Guid("5F1E9A30-4C6B-4D12-9A7E-8C2F4E1B3D01")]
    [PlugIn]
    [Display(Name = "Ranking Command (/rank)", Description = "Displays the top characters in chat and refreshes the in-game Ranking panel.")]
    [ChatCommandHelp("/rank", CharacterStatus.Normal)]
    public sealed class RankingChatCommandPlugIn : IChatCommandPlugIn
    {
        private const string Command = "/rank";

        public string Key => Command;

        public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

        public async ValueTask HandleCommandAsync(Player player, string command)
        {
            // When no ranking plug-in instance exists for this game context, the command returns
            // without sending anything.
            var plugin = PlayerRankingPlugIn.Get(player.GameContext);
            if (plugin is null)
                return;

            // The state goes out before the query, so it is sent even when no ranking rows exist.
            await plugin.SendStateAsync(player, false).ConfigureAwait(false);

            // Only a two-letter language of "vi", in any case, selects Vietnamese; every other
            // culture gets English.
            bool isVi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
            // The using declaration keeps the context open until the method ends, after all
            // messages are sent.
            using var context = player.GameContext.PersistenceContextProvider.CreateNewPlayerContext(player.GameContext.Configuration);

            var top5 = await context.GetCharacterRankingAsync(
                Stats.Level.Id, Stats.MasterLevel.Id, Stats.Resets.Id, 5).ConfigureAwait(false);

            if (top5.Count == 0)
            {
                await player.ShowBlueMessageAsync(isVi ? "Chưa có dữ liệu xếp hạng nhân vật." : "No character ranking entries found yet.").ConfigureAwait(false);
                return;
            }

            var header = isVi ? "--- TOP 5 Bảng Xếp Hạng (Nhấn Shift+R để mở bảng đầy đủ) ---" : "--- TOP 5 Rankings (Press Shift+R for full panel) ---";
            await player.ShowBlueMessageAsync(header).ConfigureAwait(false);

            for (int i = 0; i < top5.Count; i++)
            {
                var row = top5[i];
                // Rows print in the order returned; position i becomes rank i + 1, so the first
                // row reads "#1".
                await player.ShowBlueMessageAsync($"#{i + 1} {row.Name} — RS {row.Resets} | Lv {row.Level} (+ML {row.MasterLevel})").ConfigureAwait(false);
            }
        }
    }
}
