using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Read-only GM command: shows a target player's Zen, item count,
/// and a short preview of their equipped and bag items so admins can sanity-check
/// stat issues without needing a debugger or DB access.
/// </summary>
[PlugIn]
[ChatCommandHelp("/inspectinv", typeof(CharInfoChatCommandArgs), CharacterStatus.GameMaster)]
[Guid("8B31D2D0-50E7-4A24-8F84-9F57B20D5E11")]
[System.ComponentModel.DataAnnotations.Display(Name = "Inspect Inventory Command", Description = "Inspects a target player's Zen, equipped gear, and inventory items.")]
public sealed class InspectInventoryChatCommandPlugIn
    : ChatCommandPlugInBase<CharInfoChatCommandArgs>
{
    private const string Command = "/inspectinv";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player gameMaster, CharInfoChatCommandArgs arguments)
    {
        // A missing name is passed on as an empty string.
        Player? target = await GetPlayerByCharacterNameAsync(gameMaster, arguments.CharacterName ?? string.Empty)
            .ConfigureAwait(false);
        // No matching online player, or one with no selected character, ends the command quietly
        // with no reply.
        if (target?.SelectedCharacter is null) return;

        var inventory = target.Inventory;
        if (inventory is null)
        {
            await gameMaster.ShowBlueMessageAsync($"Inspect {target.Name}: inventory unavailable.").ConfigureAwait(false);
            return;
        }

        // Snapshot — the storage may mutate concurrently.
        var items = inventory.ItemStorage.Items.OrderBy(i => i.ItemSlot).ToList();

        // The count covers every stored item, so it can exceed the twenty rows shown below.
        await gameMaster.ShowBlueMessageAsync(
                $"[{target.Name}] Zen: {target.Money:N0} | Items: {items.Count}")
            .ConfigureAwait(false);

        // Preview: first 20 stored rows. Full dump would flood the chat log.
        foreach (var item in items.Take(20))
        {
            // Slots below EquippableSlotsCount are labelled as equipped, all others as bag.
            // Ordering by slot lists equipped gear first.
            string slot = item.ItemSlot < InventoryConstants.EquippableSlotsCount
                ? $"Eq#{item.ItemSlot}"
                : $"Bag#{item.ItemSlot}";
            // With no definition, or no translated name, the fallback prints group and number; a
            // null definition leaves both parts empty.
            string name = item.Definition?.Name.GetTranslation(gameMaster.Culture) ?? $"G{item.Definition?.Group}:{item.Definition?.Number}";
            await gameMaster.ShowBlueMessageAsync($"  {slot}: {name} +{item.Level}").ConfigureAwait(false);
        }
    }
}
