namespace RENVOLOR.GameLogic;

/// <summary>
/// An object with an id which is unique on its map.
/// </summary>
public interface IIdentifiable
{
    /// <summary>
    /// Gets the id.
    /// </summary>
    ushort Id { get; }
}
