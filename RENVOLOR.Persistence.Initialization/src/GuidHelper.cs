using System.Security.Cryptography;
using System.Text;

namespace RENVOLOR.Persistence.Initialization;

/// <summary>
/// Creates fixed ids for the objects of the initial data, from their data model type and their numbers,
/// so that an object created again gets the same id and updates can find it by its id.
/// </summary>
public static class GuidHelper
{
    /// <summary>
    /// Creates the id of an object of the data model type <typeparamref name="T"/> with the given numbers.
    /// </summary>
    /// <typeparam name="T">The data model type.</typeparam>
    /// <param name="numbers">The numbers which identify the object, at most six.</param>
    public static Guid CreateGuid<T>(params short[] numbers) => CreateGuid(typeof(T), numbers);

    /// <summary>
    /// Sets the id (<see cref="IIdentifiable.Id"/>) of the object, created from its data model type and the given numbers.
    /// </summary>
    /// <param name="item">The object, which must be an <see cref="IIdentifiable"/>.</param>
    /// <param name="numbers">The numbers which identify the object, at most six.</param>
    public static void SetGuid(this object item, params short[] numbers) => SetGuid(item, CreateGuid(item.GetType(), numbers));

    /// <summary>
    /// Sets the id (<see cref="IIdentifiable.Id"/>) of the object.
    /// </summary>
    /// <param name="item">The object, which must be an <see cref="IIdentifiable"/>.</param>
    /// <param name="id">The id.</param>
    public static void SetGuid(this object item, Guid id)
    {
        if (item is not IIdentifiable identifiable)
        {
            throw new ArgumentException($"{item.GetType()} has no id.", nameof(item));
        }

        identifiable.Id = id;
    }

    /// <summary>
    /// Gets the first two bytes of the id as number, e.g. to use the id of one object as number of another.
    /// </summary>
    /// <param name="id">The id.</param>
    public static short ExtractFirstTwoBytes(Guid id) => BitConverter.ToInt16(id.ToByteArray(), 0);

    private static Guid CreateGuid(Type type, short[] numbers)
    {
        if (numbers.Length > 6)
        {
            throw new ArgumentException("At most six numbers fit into an id.", nameof(numbers));
        }

        // Persistent types derive from the data model types; the data model type gives the id.
        while (type.BaseType is { } baseType && type.Namespace?.StartsWith("RENVOLOR.DataModel", StringComparison.Ordinal) != true)
        {
            type = baseType;
        }

        var bytes = new byte[16];
        SHA256.HashData(Encoding.UTF8.GetBytes(type.FullName ?? type.Name)).AsSpan(0, 4).CopyTo(bytes);
        for (var i = 0; i < numbers.Length; i++)
        {
            BitConverter.GetBytes(numbers[i]).CopyTo(bytes, 4 + (2 * i));
        }

        return new Guid(bytes);
    }
}
