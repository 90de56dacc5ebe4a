using System.Globalization;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// The state of the Muun window, as the client gets it.
/// </summary>
public sealed partial class MuunCompanion
{
    /// <summary>
    /// Writes the Muun state of the player: the active Muun, the Muuns in the bag with their option,
    /// bonus and level-up cost, the energy and stones, the exchange offers and the result of the
    /// last action. While the feature is off, the disabled state is written.
    /// </summary>
    private string WriteState(Player player, string? result, string? textEn, string? textVi, Guid? operation, object? received, bool replayed, bool openExchange)
    {
        if (!this.IsOn)
        {
            return DisabledState;
        }

        var state = this.LoadState(player);
        var active = this.ActiveMuun(player, state);
        var bag = this.BagMuuns(player).Select(muun =>
        {
            var option = this.FindOption(muun.Spec.OptionIndex);
            var (conditionEn, conditionVi) = option is { } o ? DescribeCondition(o) : ("Always", "Luôn luôn");
            var bonus = this.BonusOf(player, muun);
            var maximumLevel = this.MaximumLevel(muun.Spec);
            return new
            {
                slot = muun.Item.ItemSlot,
                number = muun.Spec.ItemNumber,
                name = muun.Spec.Name,
                level = muun.Item.Level,
                maxLevel = maximumLevel,
                evolved = IsEvolved(muun.Spec),
                active = active is { } a && ReferenceEquals(a.Item, muun.Item),
                bonus,
                optionEn = option is { } e ? e.Name.Replace("%d", bonus.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal) : string.Empty,
                optionVi = option is { } v ? DescribeOptionVi(v.OptionType, bonus) : string.Empty,
                conditionEn,
                conditionVi,
                levelUpCost = muun.Item.Level < maximumLevel ? this.LevelUpCost(muun.Item.Level) : (int?)null,
            };
        }).ToList();

        var json = JsonSerializer.Serialize(
            new
            {
                v = 1,
                enabled = true,
                active = active is { } current ? current.Item.ItemSlot : (byte?)null,
                bag,
                energy = state.Energy,
                evolutionStones = CountBag(player, EvolutionStoneNumber),
                wizardryStones = CountBag(player, WizardryStoneNumber),
                exchange = this.Configuration.MuunExchangeEnabled
                    ? SeasonNineSystemsCatalog.MuunExchanges.Select(x => new { option = x.Index, stones = x.WizardryStones, name = x.Name }).ToList()
                    : [],
                openExchange,
                result,
                textEn,
                textVi,
                operation,
                received,
                replayed,
            },
            JsonOptions);
        return EscapeNonAscii(json);
    }
}
