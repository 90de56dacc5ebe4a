using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using static RENVOLOR.GameLogic.Properties.PlugInResources;

using RENVOLOR.DataModel.Composition;
namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Configuration of the <see cref="MonsterAmountPlugIn"/>.
/// </summary>
public class MonsterAmountConfiguration
{
    /// <summary>
    /// Multipliers which are offered for selection.
    /// </summary>
    public static IReadOnlyList<double> Choices { get; } = [0.5, 1, 2, 3, 4, 5];

    /// <summary>
    /// The smallest allowed multiplier.
    /// </summary>
    public const double MinimumMultiplier = 0.5;

    /// <summary>
    /// The largest allowed multiplier.
    /// </summary>
    public const double MaximumMultiplier = 5;

    /// <summary>
    /// Clamps a multiplier into the supported range. Anything that is no valid factor becomes neutral.
    /// </summary>
    public static double Normalize(double multiplier) =>
        double.IsNaN(multiplier) || double.IsInfinity(multiplier) || multiplier <= 0
        ? 1
        : Math.Clamp(multiplier, MinimumMultiplier, MaximumMultiplier);

    /// <summary>
    /// Scales a quantity, never letting it drop below one.
    /// </summary>
    public static int Apply(int quantity, double multiplier)
    {
        // Zero or negative quantities give 0 and do not get the minimum of one.
        if (quantity <= 0)
            return 0;

        // Invalid factors become neutral, and others are clamped: NaN, 0 or -2 give 1, 0.2 gives
        // 0.5, and 7 gives 5.
        var factor = Normalize(multiplier);
        if (factor == 1)
            return quantity;

        // Midpoints round up: 3 × 0.5 = 1.5 becomes 2, and 1 × 0.5 = 0.5 becomes 1.
        var scaled = (int)Math.Round(quantity * factor, MidpointRounding.AwayFromZero);
        return Math.Max(1, scaled);
    }

    public double GetMultiplier(short mapNumber)
    {
        // If duplicates were added directly to Maps, the last one wins. The stored value is
        // normalized again because the collection can be edited without SetMultiplier.
        var entry = Maps.LastOrDefault(m => m.MapNumber == mapNumber);
        return entry is null ? 1 : Normalize(entry.Multiplier);
    }

    public void SetMultiplier(short mapNumber, double multiplier)
    {
        // Keeps at most one entry per map, and a neutral or invalid factor removes the map's entry
        // instead of storing 1.
        var factor = Normalize(multiplier);

        foreach (var existing in Maps.Where(m => m.MapNumber == mapNumber).ToList())
            Maps.Remove(existing);

        if (factor != 1)
            Maps.Add(new MapMonsterAmount { MapNumber = mapNumber, Multiplier = factor });
    }

    /// <summary>
    /// The multiplier per map. Maps without an entry keep the values of the configuration files.
    /// </summary>
    [MemberOfAggregate]
    [ScaffoldColumn(true)]
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(MonsterAmountConfiguration_Maps_Name))]
    public ICollection<MapMonsterAmount> Maps { get; set; } = [];

    /// <summary>
    /// A map and the factor multiplied onto the scripted amount of its monsters.
    /// </summary>
    public class MapMonsterAmount
    {
        [Display(ResourceType = typeof(PlugInResources), Name = nameof(MonsterAmountConfiguration_MapNumber_Name))]
        public short MapNumber { get; set; }

        [Display(ResourceType = typeof(PlugInResources), Name = nameof(MonsterAmountConfiguration_Multiplier_Name))]
        [Range(MinimumMultiplier, MaximumMultiplier)]
        public double Multiplier { get; set; } = 1;

        public override string ToString()
            => $"{MapNumber}: ×{Multiplier.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
    }
}
