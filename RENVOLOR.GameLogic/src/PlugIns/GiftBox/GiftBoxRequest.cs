namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

// Offset is the range start; state reads one extra letter to decide whether a next page exists.
public sealed record GiftBoxRequest(string Action, int Offset = 0, Guid? LetterId = null,
    Guid? CharacterId = null, string Language = "en")
{
    /// <summary>
    /// LetterId and CharacterId may be omitted but never Guid.Empty, and collect needs both.
    /// </summary>
    public bool IsValid => Action is "state" or "collect" && Offset is >= 0 and <= 100000
        && Language is "en" or "vi" && LetterId != Guid.Empty && CharacterId != Guid.Empty
        && (Action != "collect" || (LetterId.HasValue && CharacterId.HasValue));
}
