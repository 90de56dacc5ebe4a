using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Deletes the items of the bag and its extensions of a character, e.g. "/clearinventory name";
/// the own character when no name is given. Equipped items and the personal store stay.
/// </summary>
[PlugIn]
[Guid("5E0B9D37-81C4-4A2F-B6E3-7C4A19F02D58")]
[Display(Name = "Clear Inventory Command", Description = "Deletes the bag items of a character, e.g. \"/clearinventory name\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class ClearInventoryChatCommandPlugIn : ChatCommandPlugInBase<ClearInventoryChatCommandPlugIn.Arguments>
{
    private const string Command = "/clearinventory";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, Arguments arguments)
    {
        var target = string.IsNullOrWhiteSpace(arguments.CharacterName) ? player : player.GameContext.GetPlayerByCharacterName(arguments.CharacterName);
        if (target?.Inventory is not { } inventory)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        var items = inventory.Items
            .Where(i => i.ItemSlot is >= InventoryConstants.EquippableSlotsCount and < InventoryConstants.FirstStoreItemSlotIndex)
            .ToList();
        foreach (var item in items)
        {
            await target.DestroyInventoryItemAsync(item).ConfigureAwait(false);
        }

        await player.ShowBlueMessageAsync($"{items.Count} items of {target.Name} deleted.").ConfigureAwait(false);
    }

    /// <summary>
    /// The arguments of the command.
    /// </summary>
    public class Arguments : ArgumentsBase
    {
        /// <summary>
        /// Gets or sets the name of the character; the own character when it is empty.
        /// </summary>
        public string? CharacterName { get; set; }
    }
}
