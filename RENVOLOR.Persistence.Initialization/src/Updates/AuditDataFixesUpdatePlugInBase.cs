using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Base plug-in update that applies server-side data corrections common to every version: it corrects the item slots and a
/// definition of the items in the Hanzo Store.
/// </summary>
/// <remarks>
/// A version can override <see cref="ApplyVersionFixes" /> for corrections of its own.
/// </remarks>
public abstract class AuditDataFixesUpdatePlugInBase : UpdatePlugInBase
{
    /// <summary>
    /// Number of the Hanzo Store monster.
    /// </summary>
    internal const short HanzoNumber = 251;

    /// <summary>
    /// Swords item group.
    /// </summary>
    private const byte SwordsGroup = 0;

    /// <summary>
    /// Scepters item group.
    /// </summary>
    private const byte ScepterGroup = 2;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new(2026, 11, 26, 20, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The common corrections run before the version corrections, so an override of
        // ApplyVersionFixes sees the Hanzo Store already corrected.
        FixHanzoStore(gameConfiguration);
        this.ApplyVersionFixes(context, gameConfiguration);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Applies the corrections of the version this helper covers. None by default.
    /// </summary>
    protected virtual void ApplyVersionFixes(IContext context, GameConfiguration gameConfiguration)
    {
    }

    /// <summary>
    /// Moves some swords of the Hanzo Store to other item slots and gives the scepter in slot 50 the definition of the first item of
    /// the scepters group.
    /// </summary>
    private static void FixHanzoStore(GameConfiguration gameConfiguration)
    {
        // Without the monster number 251, or when it has no merchant store, nothing is changed.
        if (gameConfiguration.Monsters.FirstOrDefault(monster => monster.Number == HanzoNumber)?.MerchantStore is not { } hanzoStore)
        {
            return;
        }

        // Item numbers of the swords group and their new item slots
        (int itemNumber, int itemSlot)[] scepterSlots = [(7, 74), (8, 75), (5, 76)];
        // A sword missing from the store is skipped. For example, the sword number 7 moves to slot
        // 74; a second run only sets the same slots again.
        foreach (var (number, slot) in scepterSlots)
        {
            if (hanzoStore.Items.FirstOrDefault(item => item.Definition is { Group: SwordsGroup } definition && definition.Number == number)
                is { } scepter)
            {
                scepter.ItemSlot = (byte)slot;
            }
        }

        // Both the store item and the target definition must exist. The item is found by slot 50
        // and its current definition, so after the first run it no longer matches and later runs
        // change nothing.
        if (hanzoStore.Items.FirstOrDefault(item => item.ItemSlot == 50 && item.Definition is { Group: ScepterGroup, Number: 1 })
            is { } commandScepter
            && gameConfiguration.Items.FirstOrDefault(definition => definition.Group == ScepterGroup && definition.Number == 0)
            is { } commandScepterDefinition)
        {
            commandScepter.Definition = commandScepterDefinition;
        }
    }
}
