/*
 * Describes one gift code as a serializable record: either a single Code or a batch of codes under
 * a shared prefix, with its reward, use caps, Start and End strings, level and reset bounds and
 * allowed classes. The Range attributes take effect only where the caller runs data-annotation
 * validation. IsBatch and DisplayCode are derived from the batch list and are left out of the
 * JSON.
 */
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    public class GiftCodeDefinition
    {
        public string Id { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public bool Public { get; set; }
        public List<string> BatchCodes { get; set; } = new();
        public string BatchPrefix { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public string Note { get; set; } = string.Empty;
        public GiftCodeReward Reward { get; set; } = new();
        [Range(0, 10000000)]
        public int MaxUses { get; set; }
        public string Start { get; set; } = string.Empty;
        public string End { get; set; } = string.Empty;
        public GiftCodeLimit Limit { get; set; }
        public bool OncePerNetwork { get; set; }
        public bool OncePerDevice { get; set; }
        [Range(0, 1000)]
        public int MinLevel { get; set; }
        [Range(0, 1000)]
        public int MaxLevel { get; set; }
        /// <summary>
        /// The default of -1 is the only negative value this Range accepts, unlike MinResets, which
        /// starts at 0.
        /// </summary>
        [Range(-1, 100000)]
        public int MaxResets { get; set; } = -1;
        [Range(0, 100000)]
        public int MinResets { get; set; }
        public List<TopRaceClass> Classes { get; set; } = new();
        public DateTime CreatedAtUtc { get; set; }

        [JsonIgnore]
        public bool IsBatch => BatchCodes.Count > 0;

        /// <summary>
        /// A batch shows as prefix, ellipsis and count, so prefix "AB" with 3 codes displays "AB…
        /// (3)"; otherwise the single Code is shown.
        /// </summary>
        [JsonIgnore]
        public string DisplayCode => IsBatch ? $"{BatchPrefix}… ({BatchCodes.Count})" : Code;
    }
}
