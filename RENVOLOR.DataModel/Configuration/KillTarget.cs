namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The KillTarget values.
/// </summary>
public enum KillTarget
{
    Monster,
    Player,
}
