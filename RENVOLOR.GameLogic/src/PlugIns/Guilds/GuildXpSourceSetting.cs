/*
 * Amount of guild XP one source gives, validated to 0–1,000,000, enabled by default.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

public class GuildXpSourceSetting
{
    [Range(0, 1000000)]
    public int Xp { get; set; }

    public bool Enabled { get; set; } = true;
}
