namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The HeroState values.
/// </summary>
public enum HeroState
{
    Normal,
    Ambitious,
    BlueName,
    Ghost,
    Hero,
    PlayerKiller1stStage,
    PlayerKiller2ndStage,
    RedName1,
    RedName2,
    Warning,
    YellowName,
}
