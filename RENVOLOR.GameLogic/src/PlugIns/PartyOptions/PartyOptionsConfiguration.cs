using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.PartyOptions;

/// <summary>
/// Per-world settings read by PartyOptionsEngine. AllowPasswordJoin and AllowAutoSpotParty each
/// gate one join path, and neither applies while the engine itself is disabled. MaxPasswordLength
/// limits stored advertisement passwords by truncating them, so 8 keeps only the first eight
/// characters.
/// </summary>
public sealed class PartyOptionsConfiguration {
    /// <summary>Path template relative to the game root directory ({serverCode}, {worldCode} supported).</summary>
    [StringLength(260)]
    public string FileName { get; set; } = @"ServerFiles\PartyOptions\{serverCode}.{worldCode}.xml";

    /// <summary>Allow joining an advertising party by typing its password.</summary>
    public bool AllowPasswordJoin { get; set; } = true;

    /// <summary>Allow auto-grouping when a player enters one of <see cref="HuntingSpots"/> by standing in the same spot as an advertising party leader.</summary>
    public bool AllowAutoSpotParty { get; set; } = true;

    /// <summary>Maximum length accepted for a typed party password.</summary>
    [Range(2, 24)]
    public int MaxPasswordLength { get; set; } = 8;

    /// <summary>Spot names (server-known, e.g. <c>Human Siege Labyrinth</c>) that trigger auto-grouping.</summary>
    public List<string> HuntingSpots { get; set; } = [
        "Human Siege Labyrinth",
        "Human Regular Siege Labyrinth",
        "Human Siege Labyrinth-Final",
        "Human Special Siege Labyrinth",
        "Human Special Siege Labyrinth 2BW",
        "Human Special Regular Siege Labyrinth(BC)",
        "Human Special Regular Siege Labyrinth(CB)",
        "Human Special Regular Siege Labyrinth(PG)",
        "Human Special Regular Siege Labyrinth(SR)",
        "Human Divine Labyrinth",
        "Human Divine Labyrinth -2BW",
        "Human Platform Labyrinth",
        "Weatherford Dream - 1",
        "Weatherford Dream - 2",
        "Weatherford Dream - 3",
    ];
}
