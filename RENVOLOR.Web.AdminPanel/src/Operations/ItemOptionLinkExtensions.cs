using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Copies item option links between items.</summary>
internal static class ItemOptionLinkExtensions
{
    /// <summary>
    /// Takes the option, its level and index from <paramref name="source"/>; unlike
    /// <see cref="ItemOptionLink.AssignValuesOf"/> of the persistent models, the link keeps its own id.
    /// </summary>
    public static void AssignValues(this ItemOptionLink link, ItemOptionLink source)
    {
        link.Index = source.Index;
        link.ItemOption = source.ItemOption;
        link.Level = source.Level;
    }
}
