namespace RENVOLOR.GameLogic;

/// <summary>
/// An object which acts for a player in the world, e.g. when it attacks or kills; its deeds count for its owner.
/// </summary>
public interface IPlayerSurrogate
{
    /// <summary>
    /// Gets the player for whom this object acts.
    /// </summary>
    Player Owner { get; }
}
