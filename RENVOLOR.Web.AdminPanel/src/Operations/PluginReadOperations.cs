/*
 * Builds a searchable, paged listing of the plug-in types the PlugInManager knows. Each entry
 * holds the display name and description, whether the plug-in is active, which plug-in point
 * interfaces it implements and whether it supports custom configuration.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Read-only metadata over the known plug-in types.</summary>
public sealed class PluginReadOperations(PlugInManager plugins)
{
    [AdminOperation]
    public JsonObject List(string? text, int offset, int limit)
    {
        // The page arguments are checked before any reflection work is done.
        AdminReadResult.ValidatePage(offset, limit);
        var entries = plugins.KnownPlugInTypes.Select(t =>
            {
                // The name falls back to the type name when the type has no DisplayAttribute.
                var display = t.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), true).OfType<System.ComponentModel.DataAnnotations.DisplayAttribute>().FirstOrDefault();
                return new
                {
                    id = t.GUID, name = display?.GetName() ?? t.Name, description = display?.GetDescription(),
                    active = plugins.IsPlugInActive(t), kinds = t.GetInterfaces().Where(i => i.IsDefined(typeof(PlugInPointAttribute), true)).Select(i => i.Name).ToArray(),
                    hasCustomization = t.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISupportCustomConfiguration<>))
                };
            })
            .Where(p => string.IsNullOrEmpty(text) || p.name.Contains(text, StringComparison.OrdinalIgnoreCase))
            .OrderBy(p => p.name).ThenBy(p => p.id).ToList();
        // The total is counted after the text filter and before paging. For example, 25 matches
        // with offset 20 and limit 10 return 5 entries and a total of 25.
        return AdminReadResult.Page(entries.Skip(offset).Take(limit), entries.Count, offset, limit);
    }
}
