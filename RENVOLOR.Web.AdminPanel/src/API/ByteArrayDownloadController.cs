/*
 * Streams a byte[] property of a persisted entity as a binary file download for authenticated
 * users. The route supplies a type name, an entity id and a property name. The type is found by
 * reflection and the property is checked, then the entity is loaded through a context created for
 * that type. The bytes are returned as an octet-stream attachment, and each failed lookup answers
 * 404.
 */
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Reflection;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Serves byte[] database column content as binary downloads.
/// Requires authentication. Path: /download/{typeString}/{id:guid}/{propertyName}
/// </summary>
[Authorize]
[Route("download/{typeString}/{id:guid}/{propertyName}")]
public class ByteArrayDownloadController : Controller
{
    #region Read-only Property(s)

    /// <summary>
    /// Supplies a new persistence context for each GetAsync call.
    /// </summary>
    private readonly IPersistenceContextProvider _persistenceContextProvider;

    #endregion


    #region Constructor(s)

    public ByteArrayDownloadController(IPersistenceContextProvider persistenceContextProvider)
    {
        _persistenceContextProvider = persistenceContextProvider;
    }

    #endregion


    #region Method(s)

    [HttpGet]
    public async Task<IActionResult> GetAsync(string typeString, Guid id, string propertyName)
    {
        // The type name is resolved only in loaded assemblies whose full name starts with
        // "RENVOLOR", and the first assembly that knows it wins.
        Type? type = AppDomain.CurrentDomain.GetAssemblies()
                              .Where(assembly => assembly.FullName?.StartsWith("RENVOLOR") ?? false)
                              .Select(assembly => assembly.GetType(typeString))
                              .FirstOrDefault(t => t is not null);

        if (type is null) return NotFound();

        PropertyInfo? property = type
            .GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

        // Only a public instance property of type byte[] declared in the data model entity
        // assembly passes; a property that is not found also fails here and gives 404.
        if (property?.PropertyType != typeof(byte[]) ||
            property.DeclaringType?.Assembly !=
            typeof(DataModel.Entities.Character).Assembly)
            return NotFound();

        using IContext persistenceContext =
            _persistenceContextProvider.CreateNewTypedContext(type);

        object? item = await persistenceContext.GetByIdAsync(id, type).ConfigureAwait(false);

        if (item is null) return NotFound();

        byte[] value = (byte[])property.GetValue(item)!;

        // A missing or empty array answers 204 rather than an empty file.
        if (value is null || value.Length == 0) return NoContent();

        string? downloadName = $"{type.Name}_{id}_{propertyName}.bin";

        return File(value, "application/octet-stream", downloadName);
    }

    #endregion
}
