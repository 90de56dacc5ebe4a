/*
 * Plain data record of one monster's stats as read from a legacy server. A list of these travels
 * in LegacyImportPreview.MonsterStats, and it has no logic of its own.
 */
namespace RENVOLOR.GameLogic.ServerImporter
{
    public sealed class LegacyMonsterStats
    {
        public int Number { get; set; }
        public string Name { get; set; } = string.Empty;
        public int Level { get; set; }
        public int Health { get; set; }
        public int DamageMin { get; set; }
        public int DamageMax { get; set; }
        public int Defense { get; set; }
        public int AttackRate { get; set; }
        public int DefenseRate { get; set; }
        public int MoveRange { get; set; }
        public int AttackRange { get; set; }
        public int ViewRange { get; set; }
        public int MoveDelayMilliseconds { get; set; }
        public int AttackDelayMilliseconds { get; set; }
        public int RespawnSeconds { get; set; }
    }
}
