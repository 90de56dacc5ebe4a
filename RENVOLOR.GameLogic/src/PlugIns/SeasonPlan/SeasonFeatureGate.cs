namespace RENVOLOR.GameLogic.PlugIns.SeasonPlan;

/// <summary>
/// Names the season features a season schedule preset can switch on.
/// </summary>
public enum SeasonFeatureGate
{
    /// <summary>
    /// Accessories at item level 10 to 15.
    /// </summary>
    ItemPlus10To15 = 1,

    /// <summary>
    /// Master levels.
    /// </summary>
    MasterLevels = 2,

    /// <summary>
    /// Harmony jewels.
    /// </summary>
    Harmony = 3,

    /// <summary>
    /// Wings of the Second Season.
    /// </summary>
    Wing2 = 4,

    /// <summary>
    /// The Fenrir wolf mount.
    /// </summary>
    Fenrir = 5,

    /// <summary>
    /// Items at item level 380.
    /// </summary>
    Items380 = 6,

    /// <summary>
    /// Wings of the Third Season with Summoner and Rage Fighter.
    /// </summary>
    Wing3 = 7
}
