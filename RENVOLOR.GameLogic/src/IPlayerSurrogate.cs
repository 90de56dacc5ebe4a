namespace RENVOLOR.GameLogic;

/// <summary>
/// An object which acts in the world for a player, e.g. his pet or his summon; kills and hits by it
/// count for its <see cref="Owner"/>.
/// </summary>
public interface IPlayerSurrogate
{
    /// <summary>
    /// Gets the player for whom it acts.
    /// </summary>
    Player Owner { get; }
}
