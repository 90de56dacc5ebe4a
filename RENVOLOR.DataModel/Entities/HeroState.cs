/*
 * Lists hero states numbered 0 to 6. Each color-named member is an alias of the numbered state
 * just before it.
 */
namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The HeroState values.
/// </summary>
public enum HeroState
{
    Ghost = 0,
    Hero = 1,
    Ambitious = 2,
    Normal = 3,
    BlueName = Normal,
    Warning = 4,
    YellowName = Warning,
    PlayerKiller1stStage = 5,
    RedName1 = PlayerKiller1stStage,
    PlayerKiller2ndStage = 6,
    RedName2 = PlayerKiller2ndStage,
}
