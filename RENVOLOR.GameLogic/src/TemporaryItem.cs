using System.Collections.Generic;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An <see cref="Item"/> which is not yet persistent, e.g. as parameter for attribute changes.
/// </summary>
public sealed class TemporaryItem : Item
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TemporaryItem"/> class.
    /// </summary>
    public TemporaryItem()
    {
        // Starts with empty option and set lists so the item can be filled and read before it is
        // saved.
        this.ItemOptions = new List<ItemOptionLink>();
        this.ItemSetGroups = new List<ItemOfItemSet>();
    }

    /// <summary>
    /// Makes this item persistent.
    /// </summary>
    /// <param name="persistenceContext">The persistence context.</param>
    /// <returns>The persistent item.</returns>
    public Item MakePersistent(IContext persistenceContext)
    {
        // Only the returned item belongs to the context. This instance stays unsaved, so callers
        // must keep using the returned one.
        var persistentItem = persistenceContext.CreateNew<Item>();

        // The option links of this item aren't persistent, so the persistent item gets copies created by the context.
        var options = this.ItemOptions.ToList();
        this.ItemOptions.Clear();
        persistentItem.AssignValues(this);
        foreach (var option in options)
        {
            this.ItemOptions.Add(option);
            var link = persistenceContext.CreateNew<ItemOptionLink>();
            link.AssignValuesOf(option, null!);
            persistentItem.ItemOptions.Add(link);
        }

        return persistentItem;
    }
}
