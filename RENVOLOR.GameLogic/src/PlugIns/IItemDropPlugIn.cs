using RENVOLOR.DataModel.Entities;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.PlugIns;

using RENVOLOR.PlugIns;
using System.ComponentModel;
using System.Runtime.InteropServices;

/// <summary>
/// Provides access to a plugin which is called when an item has been dropped by a player.
/// </summary>
[Guid("EDB62A52-96BA-4ACA-9355-244834D53437")]
[PlugInPoint("Item dropping", "Plugins which are called when an item has been dropped to the ground by the player.")]
public interface IItemDropPlugIn
{
    /// <summary>Handles an item which has just been dropped by a player.</summary>
    /// <param name="player">The player which dropped the item to the ground.</param>
    /// <param name="item">The dropped item.</param>
    /// <param name="target">The point where the item is (or would be) placed.</param>
    /// <param name="dropArgs">The arguments of the drop. If everything went well, then the
    /// <c><see cref="ItemDropArguments.Success"/></c> flag must be set to <c>true</c>.</param>
    /// <returns>A value task representing the asynchronous operation.</returns>
    ValueTask HandleItemDropAsync(Player player, Item item, Point target, ItemDropArguments dropArgs);

    /// <summary>Provides arguments for a handler which has been executed when an item has been dropped
    /// by a player to the ground.</summary>
    public class ItemDropArguments : CancelEventArgs
    {
        /// <summary>
        /// Gets or sets whether the drop has been handled by a plug-in and that no other handler should be executed.
        /// </summary>
        public bool WasHandled { get => this.Cancel; set => this.Cancel = value; }

        /// <summary>Whether everything went well.</summary>
        public bool Success { get; set; }
    }
}
