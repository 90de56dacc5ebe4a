namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>
/// Who a race ranks together: the whole server in one table, only the race's class, or each
/// class in its own table. Add new scopes at the end.
/// </summary>
public enum TopRaceScope
{
    WholeServer,
    OneClass,
    PerClass,
}
