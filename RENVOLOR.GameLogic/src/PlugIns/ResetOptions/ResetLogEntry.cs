/*
 * One log row filled by ResetEngine.Record: Kind is "reset" or "relife", Coins is the sum over all
 * coin types, and CoinsText lists each amount with its type using invariant number formatting.
 */
namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>One reset or relife log entry: who, when, what it cost.</summary>
public sealed class ResetLogEntry
{
    public DateTime AtUtc
    {
        get; set;
    }
    public string CharacterId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    public string Kind { get; set; } = "reset";
    public ResetSource Source
    {
        get; set;
    }
    public int LevelBefore
    {
        get; set;
    }
    public int ResetsAfter
    {
        get; set;
    }
    public int RelifesAfter
    {
        get; set;
    }
    public long Zen
    {
        get; set;
    }
    public int Coins
    {
        get; set;
    }
    public string CoinsText { get; set; } = string.Empty;
    public bool Vip
    {
        get; set;
    }
}
