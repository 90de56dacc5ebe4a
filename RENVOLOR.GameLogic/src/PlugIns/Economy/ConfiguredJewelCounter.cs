/*
 * Decides which accounts count toward jewel statistics and turns an item, or a logged item given
 * as group, number, level and quantity, into a jewel piece count. The counter is built once from
 * the mix configuration plus a list of bank jewels, and both Count overloads then read its two
 * lookup sets.
 */
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.Economy;

/// <summary>
/// Counts jewel pieces: single jewels count by their quantity, mixed jewel
/// bundles count ten pieces per level step.
/// </summary>
internal sealed class ConfiguredJewelCounter
{
    private readonly HashSet<(byte Group, short Number)> _singles;

    private readonly HashSet<(byte Group, short Number)> _bundles = [];

    internal ConfiguredJewelCounter(
        IEnumerable<JewelMix> mixes,
        IEnumerable<(byte Group, short Number)> bankJewels)
    {
        _singles = bankJewels.ToHashSet();
        foreach (var mix in mixes)
        {
            if (mix.SingleJewel is { } single)
                _singles.Add((single.Group, single.Number));
            if (mix.MixedJewel is { } mixed)
                _bundles.Add((mixed.Group, mixed.Number));
        }
    }

    internal static bool IsEligible(Account account) =>
        !account.IsBot &&
        !account.IsTemplate &&
        account.State is not AccountState.Banned and not AccountState.TemporarilyBanned &&
        !string.IsNullOrWhiteSpace(account.LoginName);

    internal int Count(Item item) => item.Definition is { } definition
        ? Count(
            definition.Group,
            definition.Number,
            item.Level,
            item.IsStackable() ? item.Durability : 1)
        : 0;

    internal int Count(byte group, short number, byte level, double quantity)
    {
        if (quantity < 1 || !double.IsFinite(quantity))
            return 0;
        // Bundles are checked before singles, so an item listed both ways counts as a bundle:
        // level 0 gives 10 pieces, level 2 gives 30, and level 3 or higher gives 0.
        if (_bundles.Contains((group, number)))
            return level > 2 ? 0 : (level + 1) * 10;
        if (!_singles.Contains((group, number)))
            return 0;
        return (int)Math.Min(int.MaxValue, Math.Floor(quantity));
    }
}
