using System.Collections.Generic;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An <see cref="ItemStorage"/> which is not yet persistent, e.g. as parameter for attribute changes.
/// </summary>
internal sealed class TemporaryItemStorage : ItemStorage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TemporaryItemStorage"/> class.
    /// </summary>
    public TemporaryItemStorage()
    {
        // Starts with an empty item list so items can be added before the storage is saved.
        this.Items = new List<Item>();
    }
}
