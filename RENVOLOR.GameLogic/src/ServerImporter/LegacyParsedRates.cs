/*
 * Holds rate and limit settings as settable properties with no logic of its own. The nullable
 * numbers start as null, so a reader can tell an unset value from an explicit zero. The collection
 * properties start empty rather than null, so entries can be added without a null check.
 */
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.ServerImporter
{
    public sealed class LegacyParsedRates
    {
        public float? ExperienceRate { get; set; }
        public float? MasterExperienceRate { get; set; }
        public int? ItemDropPercent { get; set; }
        public int? ExcellentItemDropPerTenThousand { get; set; }
        public double? ZenMultiplier { get; set; }
        public int? SoulSuccessPercent { get; set; }
        public int? SoulWithLuckSuccessPercent { get; set; }
        public int? LifeSuccessPercent { get; set; }

        public bool ZenTableEnabled { get; set; }
        public bool ZenTableMultiplyByMonsterLevel { get; set; }
        /// <summary>
        /// Unlike the other numbers, this one starts at 10000 rather than zero or null, so it has a
        /// value even if never assigned; on a per-ten-thousand scale that is 10000 of 10000.
        /// </summary>
        public int ZenTableMultiplyChancePerTenThousand { get; set; } = 10000;

        public List<(short MapNumber, int MinimumZen, int MaximumZen)> ZenTable { get; set; }
            = new List<(short, int, int)>();

        public int? MaximumLevel { get; set; }
        public int? MaximumMasterLevel { get; set; }
        public int? ItemLuckDropPercent { get; set; }

        public Dictionary<short, float> MapExpBonuses { get; set; }
            = new Dictionary<short, float>();

        public int? PkClearCost { get; set; }

        /// <summary>
        /// Neither party dictionary checks keys or values, so any int pair is accepted.
        /// </summary>
        public Dictionary<int, int> PartyExpBonusPercent { get; set; }
            = new Dictionary<int, int>();

        public Dictionary<int, int> SetPartyExpBonusPercent { get; set; }
            = new Dictionary<int, int>();

        public int? GuildCreateLevel { get; set; }
        public int? MaximumGuildMembers { get; set; }
    }
}
