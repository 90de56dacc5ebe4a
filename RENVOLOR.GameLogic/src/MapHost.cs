namespace RENVOLOR.GameLogic;

/// <summary>
/// Represents a mapping between a server instance and a game map.
/// Used to track which map is hosted on which server.
/// </summary>
/// <param name="ServerId">The unique identifier of the server hosting the map.</param>
/// <param name="Map">The game map instance hosted on the server.</param>
public sealed record MapHost(byte ServerId, GameMap Map);
