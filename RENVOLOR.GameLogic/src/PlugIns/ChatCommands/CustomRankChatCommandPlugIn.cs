/*
 * Handles the "/title" chat command and replies in Vietnamese when the player's culture language
 * is "vi", otherwise in English. It first requires the custom ranks plug-in to exist and be
 * enabled. With no argument, it asks the plug-in's engine for the unlocked and active tiers, shows
 * them and then sends the state. With an argument, it hands the text to the plug-in's selection
 * method and shows the message that comes back.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.CustomRanks;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Lets players view and switch their unlocked custom rank (title):
///   /title            -> show unlocked titles and current active one
///   /title &lt;id|auto&gt;  -> select a title (or "auto" to return to the highest unlocked)
/// </summary>
[Guid("E2F4A891-5B7C-4D32-9E10-7A3B2C8D5F19")]
[PlugIn]
[Display(Name = "Custom Title Command (/title)",
    Description = "Lets players view unlocked custom titles or select their active title (/title <id|auto>).")]
[ChatCommandHelp("/title", CharacterStatus.Normal)]
public sealed class CustomRankChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/title";

    public string Key => Command;
    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        bool isVi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

        var plugIn = CustomRanksPlugIn.Get(player.GameContext);
        // A null Configuration or a false Enabled both count as disabled, because the check
        // compares against true.
        if (plugIn is null || plugIn.Configuration?.Enabled != true)
        {
            await player.ShowBlueMessageAsync(
                isVi ? "Hệ thống danh hiệu tùy chỉnh hiện đang tắt."
                     : "Custom ranks / titles are currently disabled.")
                .ConfigureAwait(false);
            return;
        }

        // The argument is whatever follows the six-character prefix, trimmed: "/title auto" gives
        // "auto", and a bare "/title" gives an empty string.
        string args = command.Length > Command.Length ? command[Command.Length..].Trim() : string.Empty;

        if (string.IsNullOrEmpty(args))
        {
            // Info mode.
            var engine = plugIn.GetEngine();
            var subject = CustomRanksPlugIn.BuildSubject(player);
            var unlocked = engine.GetUnlockedTiers(subject);
            var active = engine.ResolveActiveTier(subject);

            // Returning here means no state is sent when nothing is unlocked.
            if (unlocked.Count == 0)
            {
                await player.ShowBlueMessageAsync(
                    isVi ? "Bạn chưa mở khóa danh hiệu tùy chỉnh nào."
                         : "You have not unlocked any custom titles yet.")
                    .ConfigureAwait(false);
                return;
            }

            // Each tier is shown as "Id (Title)" and the entries are joined by commas, for example
            // "3 (A), 5 (B)".
            string list = string.Join(", ", System.Linq.Enumerable.Select(unlocked, t => t.Id + " (" + (isVi ? t.TitleVi : t.TitleEn) + ")"));
            // A dash stands in when the engine resolves no active tier.
            string activeName = active is null ? "-" : (isVi ? active.TitleVi : active.TitleEn);
            await player.ShowBlueMessageAsync(
                isVi ? $"Danh hiệu đang dùng: {activeName}. Đã mở: {list}. Gõ /title <id|auto> để đổi."
                     : $"Active title: {activeName}. Unlocked: {list}. Type /title <id|auto> to switch.")
                .ConfigureAwait(false);
            await plugIn.SendStateAsync(player, requested: true).ConfigureAwait(false);
            return;
        }

        // The plug-in returns both language variants, and only the one matching the player's
        // culture is shown.
        var (ok, messageEn, messageVi) = await plugIn.SelectRankAsync(player, args).ConfigureAwait(false);
        await player.ShowBlueMessageAsync(isVi ? messageVi : messageEn).ConfigureAwait(false);
    }
}
