using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Web.Shared.Services;

/// <summary>
/// Downloads a persisted object of type <typeparamref name="T"/> with all it holds as a json file, at
/// <c>download/{type name of T}/{id}</c>, for signed-in users.
/// </summary>
/// <typeparam name="T">The type of the downloaded object.</typeparam>
/// <typeparam name="TSerializable">
/// The type as which the object is serialized; an object which is not of this type is converted to it, when it is
/// <see cref="IConvertibleTo{TTarget}"/> of it.
/// </typeparam>
[Authorize]
[ApiController]
[Route("download/[controller]")]
[JsonDownloadControllerName]
public class JsonDownloadController<T, TSerializable> : ControllerBase
    where T : class
    where TSerializable : class
{
    private static readonly JsonSerializerOptions SerializerOptions = new()
    {
        ReferenceHandler = ReferenceHandler.Preserve,
        WriteIndented = true,
    };

    private readonly IPersistenceContextProvider _persistenceContextProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonDownloadController{T, TSerializable}"/> class.
    /// </summary>
    /// <param name="persistenceContextProvider">The persistence context provider.</param>
    public JsonDownloadController(IPersistenceContextProvider persistenceContextProvider)
    {
        this._persistenceContextProvider = persistenceContextProvider;
    }

    /// <summary>
    /// Downloads the object with the id.
    /// </summary>
    /// <param name="id">The id of the object.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The json file, or not found.</returns>
    [HttpGet("{id:guid}")]
    public async Task<IActionResult> GetAsync(Guid id, CancellationToken cancellationToken)
    {
        using var context = this._persistenceContextProvider.CreateNewTypedContext(typeof(T), false);
        var obj = await context.GetByIdAsync<T>(id, cancellationToken).ConfigureAwait(false);
        var serializable = obj switch
        {
            TSerializable s => s,
            IConvertibleTo<TSerializable> convertible => convertible.Convert(),
            _ => null,
        };

        if (serializable is null)
        {
            return this.NotFound();
        }

        var json = JsonSerializer.SerializeToUtf8Bytes(serializable, typeof(TSerializable), SerializerOptions);
        return this.File(json, "application/json", $"{typeof(T).Name}_{id}.json");
    }
}

/// <summary>
/// Names a <see cref="JsonDownloadController{T, TSerializable}"/> after its downloaded type, so that each closed
/// type gets a route of its own.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class JsonDownloadControllerNameAttribute : Attribute, IControllerModelConvention
{
    /// <inheritdoc />
    public void Apply(ControllerModel controller)
    {
        if (controller.ControllerType.IsGenericType)
        {
            controller.ControllerName = controller.ControllerType.GenericTypeArguments[0].Name;
        }
    }
}
