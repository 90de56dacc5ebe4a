using RENVOLOR.DataModel.Configuration;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.BufferNpc
{
    /// <summary>
    /// Admin-editable options for the Buffer NPC plug-in (disabled by default).
    /// </summary>
    public class BufferNpcConfiguration
    {
        /// <summary>Characters at or below this level receive the buffs.</summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Max level", Description = "Characters with level <= MaxLevel receive the configured buffs.")]
        [System.ComponentModel.DataAnnotations.Range(1, 1000)]
        public int MaxLevel { get; set; }

        /// <summary>
        /// Maximum allowed resets (game <c>GameProperty.Resets</c>). -1 = ignore reset count.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Max resets (-1 = ignore)", Description = "Characters with resets <= MaxResets qualify; set -1 to ignore resets.")]
        [System.ComponentModel.DataAnnotations.Range(-1, 10000)]
        public int MaxResets { get; set; }

        /// <summary>Duration of each applied buff in seconds. 0 = per-effect default.</summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Buff duration (seconds)", Description = "Duration of each applied buff in seconds (0 uses each effect's default).")]
        [System.ComponentModel.DataAnnotations.Range(0, 86400)]
        public int DurationSeconds { get; set; }

        /// <summary>Zen fee charged before buffs are applied.</summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Zen cost", Description = "Zen fee charged when receiving buffs (0 for free).")]
        [System.ComponentModel.DataAnnotations.Range(0, 2000000000)]
        public int ZenCost { get; set; }

        /// <summary>
        /// Monster/NPC <c>Number</c> values that act as Buffer NPCs (comma-separated in config editor).
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "NPC numbers", Description = "NPC definition numbers that act as Buffer NPCs (257 = Elf Soldier).")]
        public List<short> NpcNumbers { get; set; }

        /// <summary>
        /// Magic effect numbers granted together when talking to the Buffer NPC.
        /// Each effect may contain multiple power-up definitions (e.g. Elf Soldier #3).
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Buff magic effects", Description = "Magic effect IDs granted together when talking to the Buffer NPC.")]
        public List<short> BuffEffectNumbers { get; set; }

        /// <summary>Named presets shown when picking effects in the admin config editor.</summary>
        public static readonly IReadOnlyList<BufferNpcBuffPreset> Presets = new[]
        {
            new BufferNpcBuffPreset(3, "Elf Soldier Buff (Attack & Defense + Level scaling)", "Bùa Elf Soldier (Tăng Công & Thủ theo cấp)"),
            new BufferNpcBuffPreset(1, "Greater Damage (Attack boost)", "Tăng Sát Thương"),
            new BufferNpcBuffPreset(2, "Greater Defense (Defense boost)", "Tăng Phòng Thủ"),
            new BufferNpcBuffPreset(4, "Soul Barrier (Mana shield damage reduction)", "Khiên Mana (Giảm sát thương nhận)"),
            new BufferNpcBuffPreset(5, "Critical Damage Increase", "Tăng Sát Thương Chí Mạng"),
            new BufferNpcBuffPreset(7, "Ability Recover Speed Increase (AG regen)", "Tăng Tốc Độ Hồi AG"),
            new BufferNpcBuffPreset(8, "Greater Fortitude (Swell Life Max HP)", "Gồng Máu (Tăng Máu Tối Đa)"),
        };
    }
}
