using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Configuration of the <see cref="MonsterAttributeScaler"/>: by how many percent of their base values the monsters
/// get stronger, for every map and per map.
/// </summary>
public class MonsterAttributeScalerConfiguration
{
    /// <summary>
    /// Gets or sets the percentage added to the base damage.
    /// </summary>
    [Display(Name = "Damage (%)")]
    [Range(0, 10000)]
    public int DamagePercent { get; set; }

    /// <summary>
    /// Gets or sets the percentage added to the base attack rate.
    /// </summary>
    [Display(Name = "Attack rate (%)")]
    [Range(0, 10000)]
    public int AttackRatePercent { get; set; }

    /// <summary>
    /// Gets or sets the percentage added to the base defense rate.
    /// </summary>
    [Display(Name = "Defense rate (%)")]
    [Range(0, 10000)]
    public int DefenseRatePercent { get; set; }

    /// <summary>
    /// Gets or sets the percentage added to the base defense.
    /// </summary>
    [Display(Name = "Defense (%)")]
    [Range(0, 10000)]
    public int DefensePercent { get; set; }

    /// <summary>
    /// Gets or sets the percentage added to the base health.
    /// </summary>
    [Display(Name = "Health (%)")]
    [Range(0, 10000)]
    public int HealthPercent { get; set; }

    /// <summary>
    /// Gets or sets the percentage which, when above 0, counts for all five stats instead of their own percentages.
    /// </summary>
    [Display(Name = "All stats at once (%)")]
    [Range(0, 10000)]
    public int AllStatsPercent { get; set; }

    /// <summary>
    /// Gets or sets the maps with their own percentage, which counts there for all five stats.
    /// </summary>
    [MemberOfAggregate]
    [ScaffoldColumn(true)]
    [Display(Name = "Strength per map")]
    public ICollection<MapStrength> Maps { get; set; } = [];

    /// <summary>
    /// Gets the percentages of damage, attack rate, defense rate, defense and health which count on the map.
    /// </summary>
    /// <param name="mapNumber">The number of the map.</param>
    /// <returns>The percentages.</returns>
    public StrengthPercentages GetPercentages(short mapNumber)
    {
        if (this.Maps.LastOrDefault(m => m.MapNumber == mapNumber) is { } map)
        {
            return new StrengthPercentages(map.Percent, map.Percent, map.Percent, map.Percent, map.Percent);
        }

        return this.AllStatsPercent > 0
            ? new StrengthPercentages(this.AllStatsPercent, this.AllStatsPercent, this.AllStatsPercent, this.AllStatsPercent, this.AllStatsPercent)
            : new StrengthPercentages(this.DamagePercent, this.AttackRatePercent, this.DefenseRatePercent, this.DefensePercent, this.HealthPercent);
    }

    /// <summary>
    /// The percentages of the five stats.
    /// </summary>
    /// <param name="Damage">The percentage of the damage.</param>
    /// <param name="AttackRate">The percentage of the attack rate.</param>
    /// <param name="DefenseRate">The percentage of the defense rate.</param>
    /// <param name="Defense">The percentage of the defense.</param>
    /// <param name="Health">The percentage of the health.</param>
    public readonly record struct StrengthPercentages(int Damage, int AttackRate, int DefenseRate, int Defense, int Health);

    /// <summary>
    /// A map and the percentage of all five stats of its monsters.
    /// </summary>
    public class MapStrength
    {
        /// <summary>
        /// Gets or sets the number of the map.
        /// </summary>
        [Display(Name = "Map number")]
        public short MapNumber { get; set; }

        /// <summary>
        /// Gets or sets the percentage of all five stats on this map.
        /// </summary>
        [Display(Name = "Percentage")]
        [Range(0, 10000)]
        public int Percent { get; set; }

        /// <inheritdoc />
        public override string ToString() => $"{this.MapNumber}: +{this.Percent}%";
    }
}
