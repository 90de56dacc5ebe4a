namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which will be executed when any object is removed from the game map.
/// </summary>
[PlugInPoint("Object removed from map", "Plugins which will be executed when any object is removed from the game map.")]
[System.Runtime.InteropServices.GuidAttribute("400CF19E-8EC2-49F0-80A1-F6E89ADD26DC")]
public interface IObjectRemovedFromMapPlugIn
{
    /// <summary>
    /// Executed when any object was removed from the game map.
    /// </summary>
    /// <param name="map">The game map the object was removed from.</param>
    /// <param name="removedObject">The game object which was removed from the game map.</param>
    ValueTask ObjectRemovedFromMapAsync(GameMap map, ILocateable removedObject);
}
