namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which will be executed when any object is added to the game map.
/// </summary>
[PlugInPoint("Object added to map", "Plugins which will be executed when any object is added to the game map.")]
[System.Runtime.InteropServices.GuidAttribute("8EE3E80E-C8FD-4857-B8C6-C7CFFC8DA702")]
public interface IObjectAddedToMapPlugIn
{
    /// <summary>
    /// Executed when any object was added to the game map.
    /// </summary>
    /// <param name="map">The game map the object was added to.</param>
    /// <param name="addedObject">The game object which was added to the game map.</param>
    ValueTask ObjectAddedToMapAsync(GameMap map, ILocateable addedObject);
}
