using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.Json;

/// <summary>
/// Base of the generated converters of the persisted model types. An object is written with an
/// <c>$id</c> the first time and as <c>{"$ref": id}</c> afterwards; reading resolves these references
/// through the <see cref="IIdReferenceHandler"/> of the options, so that every reference to an object
/// ends up at the same instance. The derived converters assign the values by the index of their
/// property descriptions.
/// </summary>
/// <typeparam name="T">The model type.</typeparam>
public abstract class ReferenceResolvingConverterBase<T> : JsonConverter<T>
    where T : class
{
    private const string IdPropertyName = "$id";
    private const string RefPropertyName = "$ref";
    private const string ValuesPropertyName = "$values";

    private static readonly ConcurrentDictionary<string, MemberInfo?> Members = new();

    private readonly ReferenceResolvingProperty[] _properties;
    private readonly bool[] _ignored;
    private readonly Dictionary<string, int> _indexByName;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceResolvingConverterBase{T}"/> class.
    /// </summary>
    /// <param name="properties">The descriptions of the serialized properties; the position is the index passed to the read methods.</param>
    /// <param name="ignoredTypes">The types whose properties are neither read nor written.</param>
    protected ReferenceResolvingConverterBase(ReferenceResolvingProperty[] properties, Type[] ignoredTypes)
    {
        this._properties = properties;
        this._ignored = properties.Select(p => ignoredTypes.Any(t => t.IsAssignableFrom(p.Type))).ToArray();
        this._indexByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        for (var i = 0; i < properties.Length; i++)
        {
            this._indexByName.TryAdd(properties[i].Name, i);
        }
    }

    /// <inheritdoc />
    public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }

        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException($"Expected an object of {typeof(T).Name}, but got {reader.TokenType}.");
        }

        T? target = null;
        while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
        {
            var propertyName = reader.GetString()!;
            reader.Read();
            if (propertyName == RefPropertyName)
            {
                var reference = GetResolver(options).ResolveReference(reader.GetString()!);
                while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                {
                    reader.Skip();
                }

                return reference as T ?? throw new JsonException($"The reference does not point to a {typeof(T).Name}.");
            }

            target ??= Activator.CreateInstance<T>();
            if (propertyName == IdPropertyName)
            {
                GetResolver(options).AddReference(reader.GetString()!, target);
            }
            else if (!this._indexByName.TryGetValue(propertyName, out var index) || this._ignored[index])
            {
                reader.Skip();
            }
            else if (this._properties[index].IsCollection)
            {
                this.ReadCollection(index, ref reader, target, options);
            }
            else
            {
                this.ReadPropertyValue(index, ref reader, target, options);
            }
        }

        return target ?? Activator.CreateInstance<T>();
    }

    /// <inheritdoc />
    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        var resolver = GetResolver(options);
        var id = resolver.GetReference(value, out var alreadyExists);
        writer.WriteStartObject();
        if (alreadyExists)
        {
            writer.WriteString(RefPropertyName, id);
            writer.WriteEndObject();
            return;
        }

        writer.WriteString(IdPropertyName, id);
        for (var i = 0; i < this._properties.Length; i++)
        {
            var property = this._properties[i];
            if (this._ignored[i] || GetMember(value.GetType(), property.Name) is not { } member)
            {
                continue;
            }

            var propertyValue = member is PropertyInfo propertyInfo ? propertyInfo.GetValue(value) : ((FieldInfo)member).GetValue(value);
            writer.WritePropertyName(property.Name);
            if (property.IsCollection && propertyValue is IEnumerable items)
            {
                writer.WriteStartArray();
                foreach (var item in items)
                {
                    JsonSerializer.Serialize(writer, item, property.Type, options);
                }

                writer.WriteEndArray();
            }
            else
            {
                JsonSerializer.Serialize(writer, propertyValue, property.Type, options);
            }
        }

        writer.WriteEndObject();
    }

    /// <summary>
    /// Reads the value of the property at <paramref name="index"/> and assigns it to <paramref name="target"/>.
    /// </summary>
    protected abstract void ReadPropertyValue(int index, ref Utf8JsonReader reader, T target, JsonSerializerOptions options);

    /// <summary>
    /// Reads one item of the collection property at <paramref name="index"/> and adds it to <paramref name="target"/>.
    /// </summary>
    protected abstract void ReadCollectionItem(int index, ref Utf8JsonReader reader, T target, JsonSerializerOptions options);

    /// <summary>
    /// Reads the value at the current position of the reader with the contract of <typeparamref name="TValue"/>.
    /// </summary>
    protected static TValue? ReadValue<TValue>(ref Utf8JsonReader reader, JsonSerializerOptions options)
    {
        return JsonSerializer.Deserialize<TValue>(ref reader, options);
    }

    private static ReferenceResolver GetResolver(JsonSerializerOptions options)
    {
        return (options.ReferenceHandler as IIdReferenceHandler)?.Current
               ?? throw new JsonException($"The options need a reference handler which implements {nameof(IIdReferenceHandler)}.");
    }

    /// <summary>
    /// Finds the member of a JSON property name: a property with that <see cref="JsonPropertyNameAttribute"/>,
    /// else a property or field of that name.
    /// </summary>
    private static MemberInfo? GetMember(Type type, string name)
    {
        return Members.GetOrAdd(type.FullName + "|" + name, _ =>
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var properties = type.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0 && p.CanRead).ToList();
            return (MemberInfo?)properties.FirstOrDefault(p => p.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name == name)
                   ?? properties.FirstOrDefault(p => p.Name == name)
                   ?? (MemberInfo?)properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                   ?? type.GetField(name, flags);
        });
    }

    private void ReadCollection(int index, ref Utf8JsonReader reader, T target, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return;
        }

        if (reader.TokenType == JsonTokenType.StartObject)
        {
            // a collection written with preserved references: {"$id": "..", "$values": [..]}
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                var name = reader.GetString();
                reader.Read();
                if (name == ValuesPropertyName)
                {
                    this.ReadCollection(index, ref reader, target, options);
                }
                else
                {
                    reader.Skip();
                }
            }

            return;
        }

        if (reader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException($"Expected an array for {this._properties[index].Name}, but got {reader.TokenType}.");
        }

        while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
        {
            this.ReadCollectionItem(index, ref reader, target, options);
        }
    }
}
