namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>One Errtel option: rank, rate, per-level values and mix rates.</summary>
public sealed class ErrtelOptionSetting
{
    public int Index { get; set; }
    public short ErrtelNumber { get; set; }
    public string Name { get; set; } = string.Empty;
    public byte Rank { get; set; }
    public int Rate { get; set; }
    /// <summary>
    /// Values at levels 0, 5 and 10, held alongside the optional full per-level Values array.
    /// </summary>
    public int ValueLv0 { get; set; }
    public int ValueLv5 { get; set; }
    public int ValueLv10 { get; set; }
    /// <summary>Per-level values, lowest first.</summary>
    public int[]? Values { get; set; }
    /// <summary>Mix rates per content level.</summary>
    public int[]? MixRates { get; set; }
}
