/*
 * Holds one boss announcement for a named phase and UTC time, with its text in the TextEn and
 * TextVi fields.
 */
using System;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public sealed class WorldBossAnnouncement
{
    public string Phase { get; set; } = string.Empty;
    public string BossId { get; set; } = string.Empty;
    public DateTime AtUtc { get; set; }
    public string TextEn { get; set; } = string.Empty;
    public string TextVi { get; set; } = string.Empty;
}
