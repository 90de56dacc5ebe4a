/*
 * Handles the /contract chat command for players of Commoner status and up. It looks up the escrow
 * contracts plugin for the player's game context and hands it the optional buyer name; if no such
 * plugin is active, it sends a notice instead.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// /contract — opens the Escrow Contracts window, optionally with a pre-filled buyer name.
/// Usage: /contract [buyerName]
/// </summary>
[Guid("1F8E2A3B-4C5D-4E6F-8A9B-0C1D2E3F4A5B")]
[PlugIn]
[Display(Name = "Escrow Contract Command (/contract)", Description = "Opens the Escrow Contracts window, optionally pre-filling a named buyer.")]
[ChatCommandHelp("/contract", CharacterStatus.Commoner)]
public sealed class ContractChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/contract";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Commoner;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var plugin = EscrowContractsPlugIn.Get(player.GameContext);
        if (plugin == null)
        {
            // Players whose culture is Vietnamese get the notice in Vietnamese; everyone else gets
            // English.
            bool vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi ? "Hệ thống hợp đồng ký gửi chưa được bật." : "Escrow contracts are disabled on this server.").ConfigureAwait(false);
            return;
        }

        // The text after the key, trimmed, becomes the buyer: "/contract Bob" gives "Bob", a bare
        // "/contract" gives null, and "/contract " with trailing spaces gives an empty string.
        string? buyerArg = command.Length > Command.Length
            ? command[Command.Length..].Trim()
            : null;

        await plugin.HandlePacketAsync(player, 0, null, buyerArg).ConfigureAwait(false);
    }
}
