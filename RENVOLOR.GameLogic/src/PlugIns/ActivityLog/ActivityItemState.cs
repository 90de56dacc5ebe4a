/*
 * Freezes an item into an immutable record: Capture copies definition and item fields, joins
 * sorted options into one string and adds an account-safety description, returning null without a
 * definition.
 */
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;

namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

public sealed record ActivityItemState(
    Guid Serial,
    byte Group,
    short Number,
    byte Level,
    double Quantity,
    double Durability,
    int Sockets,
    bool HasSkill,
    string Options,
    string Description)
{
    internal static ActivityItemState? Capture(Item item)
    {
        var definition = item?.Definition;
        if (definition is null)
            return null;

        // Each option renders as type name, number and level joined by colons; ordinal sorting
        // makes the result independent of collection order.
        var options = item!.ItemOptions is { Count: > 0 }
            ? string.Join(",", item.ItemOptions
                .Select(option => $"{option.ItemOption?.OptionType?.Name.ValueInNeutralLanguage}:{((ItemOption?)option.ItemOption)?.Number}:{option.Level}")
                .Order(StringComparer.Ordinal))
            : string.Empty;

        // Stackable items report durability as quantity; others count as 1.
        return new ActivityItemState(
            item.EnsureSerial(),
            definition.Group,
            definition.Number,
            item.Level,
            item.IsStackable() ? item.Durability : 1,
            item.Durability,
            item.SocketCount,
            item.HasSkill,
            options,
            AccountSafetyPlugIn.Describe(item));
    }
}
