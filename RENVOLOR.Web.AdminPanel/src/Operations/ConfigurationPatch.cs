/*
 * Checks and applies one-level JSON merge patches to configuration objects through reflection.
 * Resolve maps a type name to a patchable type, and Parse bounds and parses the patch text. Fields
 * defines the one editable property set that both Snapshot (reading) and ConvertAsync (turning
 * patch entries into typed values, loading $ref targets through IContext) rely on. Apply then
 * writes converted values onto an item, and Validate checks the result. Convert before applying,
 * because Apply casts collection values to the List<object> that ConvertAsync builds.
 */
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Composition;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>The closed, one-level PATCH contract for configuration objects.</summary>
internal static class ConfigurationPatch
{
    /// <summary>
    /// Snapshot and ConvertAsync share these options, so enums appear as names and a snapshot value
    /// can be fed back as a patch value.
    /// </summary>
    internal static readonly JsonSerializerOptions Options = new()
    {
        Converters = { new JsonStringEnumConverter(), new LocalizedStringJsonConverter() }
    };
    /// <summary>
    /// Matched as case-insensitive substrings of property names, so "ConnectionStringName" is
    /// hidden from Fields unless pluginSettings is true.
    /// </summary>
    private static readonly string[] SecretNames =
        ["password", "secret", "token", "credential", "keyhash", "authorization", "cookie", "webhook", "connectionstring", "source", "assembly"];
    /// <summary>
    /// Two names map directly; any other name must match the simple Name of a key in
    /// GameConfigurationHelper.Enumerables, excluding PlugInConfiguration, and the first match
    /// wins.
    /// </summary>
    internal static Type Resolve(string name) => name switch
    {
        "GameConfiguration" => typeof(GameConfiguration),
        "GameServerDefinition" => typeof(GameServerDefinition),
        _ => GameConfigurationHelper.Enumerables.Keys.FirstOrDefault(t => t.Name == name && t != typeof(RENVOLOR.PlugIns.PlugInConfiguration))
             ?? throw new AdminOperationException("Unknown or excluded configuration type. Use config_types.", AdminOperationErrorKind.InvalidInput)
    };
    internal static JsonObject Parse(string json)
    {
        // Length is measured in characters before any parsing work is done.
        if (json.Length > 6000) throw new AdminOperationException("The patch exceeds 6000 characters. Split the change.", AdminOperationErrorKind.InvalidInput);
        try
        {
            // MaxDepth bounds nesting; an array, a scalar or a literal null at the root yields
            // null from the cast and gets the object-required error.
            return JsonNode.Parse(json, documentOptions: new JsonDocumentOptions { MaxDepth = 8 }) as JsonObject
                ?? throw new AdminOperationException("Supply a JSON object merge patch.", AdminOperationErrorKind.InvalidInput);
        }
        catch (JsonException)
        { throw new AdminOperationException("Supply a valid JSON object merge patch.", AdminOperationErrorKind.InvalidInput); }
    }
    /// <summary>
    /// Reference collections qualify without a public setter because Apply changes them in place;
    /// ordinal name ordering keeps Snapshot output stable.
    /// </summary>
    internal static IEnumerable<PropertyInfo> Fields(Type type, bool pluginSettings = false) => type.GetProperties()
        .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && (p.SetMethod?.IsPublic == true || IsReferenceCollection(p)) &&
                    p.Name != "Id" && !p.IsDefined(typeof(SecretAttribute)) &&
                    (pluginSettings || !SecretNames.Any(n => p.Name.Contains(n, StringComparison.OrdinalIgnoreCase))) &&
                    (IsScalar(p.PropertyType) || IsReference(p.PropertyType) || IsReferenceCollection(p)))
        .OrderBy(p => p.Name, StringComparer.Ordinal);
    internal static JsonObject Snapshot(object item, Type type)
    {
        var root = new JsonObject();
        foreach (var p in Fields(type))
        {
            var value = p.GetValue(item);
            // Collections become arrays of {"$ref": id} sorted by id, single references one such
            // object, and scalars are serialized with Options; a null value becomes JSON null.
            root[p.Name] = value == null ? null : IsReferenceCollection(p)
                && value is System.Collections.IEnumerable e ? new JsonArray([.. e.Cast<object>().OrderBy(v => v.GetId()).Select(v => (JsonNode)new JsonObject { ["$ref"] = v.GetId().ToString() })])
                : IsReference(p.PropertyType) ? new JsonObject { ["$ref"] = value.GetId().ToString() }
                : JsonSerializer.SerializeToNode(value, p.PropertyType, Options);
        }
        return root;
    }
    internal static async ValueTask<Dictionary<PropertyInfo, object?>> ConvertAsync(Type type, JsonObject patch, IContext context, CancellationToken cancellationToken, bool pluginSettings = false)
    {
        // Both an empty patch and one with more than 50 keys are rejected before any field is
        // looked at.
        if (patch.Count is < 1 or > 50) throw new AdminOperationException("A patch must contain 1-50 fields.", AdminOperationErrorKind.InvalidInput);
        // Lookup is case-sensitive, so a key such as "experienceRate" is rejected as unknown.
        var byName = Fields(type, pluginSettings).ToDictionary(p => p.Name, StringComparer.Ordinal);
        var values = new Dictionary<PropertyInfo, object?>();
        foreach (var (name, node) in patch)
        {
            if (!byName.TryGetValue(name, out var p)) throw new AdminOperationException("Unknown, immutable, collection or excluded field. Patch child objects separately; use explicit $ref objects for references.", AdminOperationErrorKind.InvalidInput);
            // Type mismatches, bad GetValue calls, parse and overflow errors all collapse into one
            // invalid-input error below.
            try
            {
                if (node is null)
                {
                    // Null is refused for reference collections and non-nullable value types such
                    // as int; an empty array is the way to clear a collection.
                    if (IsReferenceCollection(p) || p.PropertyType.IsValueType && Nullable.GetUnderlyingType(p.PropertyType) is null && p.PropertyType != typeof(LocalizedString)) throw new JsonException();
                    // Null on a LocalizedString field stores that type's default value.
                    values[p] = p.PropertyType == typeof(LocalizedString) ? default(LocalizedString) : null; continue;
                }
                if (IsReferenceCollection(p))
                {
                    // Up to 100 members; a non-array value fails as a type mismatch.
                    if (node is not JsonArray a || a.Count > 100) throw new JsonException();
                    var elementType = p.PropertyType.GetGenericArguments()[0];
                    var resolved = new List<object>();
                    foreach (var refNode in a)
                    {
                        // Each member must be exactly {"$ref": "<guid>"}; a non-string $ref makes
                        // GetValue throw, which the catch turns into the same error.
                        if (refNode is not JsonObject refObject || refObject.Count != 1 || !Guid.TryParse(refObject["$ref"]?.GetValue<string>(), out var id)) throw new JsonException();
                        var referenced = await context.GetByIdAsync(id, elementType, cancellationToken).ConfigureAwait(false)
                            ?? throw new AdminOperationException("A referenced collection member does not exist.", AdminOperationErrorKind.InvalidInput);
                        // The duplicate check runs after the load, so a repeated id is fetched a
                        // second time and then rejected.
                        if (resolved.Any(o => o.GetId() == id)) throw new JsonException();
                        resolved.Add(referenced);
                    }
                    values[p] = resolved;
                    continue;
                }
                if (IsReference(p.PropertyType))
                {
                    // A single reference takes the same one-key $ref object; any extra key fails
                    // the Count check.
                    if (node is not JsonObject { Count: 1 } r || r["$ref"] is not JsonValue v || !Guid.TryParse(v.GetValue<string>(), out var id)) throw new JsonException();
                    values[p] = await context.GetByIdAsync(id, p.PropertyType, cancellationToken).ConfigureAwait(false)
                        ?? throw new AdminOperationException("A referenced configuration object does not exist.", AdminOperationErrorKind.InvalidInput);
                    continue;
                }
                // LocalizedString must arrive as a plain JSON string before its converter runs; an
                // object or a number is rejected here.
                if (p.PropertyType == typeof(LocalizedString) && (node is not JsonValue t || !t.TryGetValue<string>(out var textValue))) throw new JsonException();
                var value = node.Deserialize(p.PropertyType, Options);
                var enumType = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // IsDefined rejects values with no named member, such as a numeric 999 or an
                // unnamed combination of flags.
                if (enumType.IsEnum && (value is null || !Enum.IsDefined(enumType, value))) throw new JsonException();
                // NaN and infinities are refused, as is text longer than 4096 characters, whether
                // a plain string or a LocalizedString value.
                if (value is float f && !float.IsFinite(f) || value is double d && !double.IsFinite(d) ||
                    value is string s && s.Length > 4096 || value is LocalizedString l && l.Value?.Length > 4096) throw new JsonException();
                values[p] = value;
            }
            catch (Exception ex) when (ex is JsonException or InvalidOperationException or FormatException or OverflowException)
            { throw new AdminOperationException("A field value does not match its type. Use config_describe and invariant enum names.", AdminOperationErrorKind.InvalidInput); }
        }
        // No value has been written to any object yet; conversion only reads through the context.
        return values;
    }
    internal static void Validate(object candidate)
    {
        // Passing true checks range and other attributes on every property, not only Required
        // ones.
        if (!Validator.TryValidateObject(candidate, new ValidationContext(candidate), [], true)) throw new AdminOperationException("The candidate violates model validation rules. Check required references and field ranges.", AdminOperationErrorKind.InvalidInput);
        // These rules add lower bounds that the annotations may not express.
        if (candidate is GameConfiguration { ExperienceRate: < 0 } or GameConfiguration { MasterExperienceRate: < 0 } or GameServerDefinition { ExperienceRate: < 0 }) throw new AdminOperationException("Experience multipliers must be nonnegative.", AdminOperationErrorKind.InvalidInput);
        if (candidate is MonsterSpawnArea { Quantity: < 0 }) throw new AdminOperationException("Spawn quantity must be nonnegative.", AdminOperationErrorKind.InvalidInput);
        // NaN needs its own pattern because every comparison with NaN is false, so "< 0 or > 1"
        // alone would let it through.
        if (candidate is DropItemGroup { Chance: < 0 or > 1 or double.NaN }) throw new AdminOperationException("Drop chance must be between zero and one.", AdminOperationErrorKind.InvalidInput);
    }
    internal static bool IsScalar(Type type)
    {
        // Nullable wrappers are unwrapped first, so int? counts as scalar just like int.
        type = Nullable.GetUnderlyingType(type) ?? type; return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(LocalizedString);
    }
    internal static void Apply(object item, IReadOnlyDictionary<PropertyInfo, object?> values)
    {
        foreach (var (p, value) in values)
        {
            if (IsReferenceCollection(p))
            {
                // The collection is reused instead of replaced, so a null one cannot be filled and
                // is reported as a conflict.
                var collection = p.GetValue(item) ?? throw new AdminOperationException("The reference collection is not initialized.", AdminOperationErrorKind.Conflict);
                // Clear followed by Add replaces the whole membership with the patch list in patch
                // order; for example [{"$ref":a}] leaves exactly one member.
                p.PropertyType.GetMethod(nameof(ICollection<>.Clear))!.Invoke(collection, null);
                foreach (var referenced in (List<object>)value!) p.PropertyType.GetMethod(nameof(ICollection<>.Add))!.Invoke(collection, [referenced]);
                continue;
            }
            // Scalars and single references are assigned through the public setter that Fields
            // required.
            p.SetValue(item, value);
        }
    }
    /// <summary>
    /// Collections marked MemberOfAggregate hold owned children rather than references, so they are
    /// left out and must be patched on their own.
    /// </summary>
    internal static bool IsReferenceCollection(PropertyInfo property) => property.PropertyType.IsGenericType &&
        property.PropertyType.GetGenericTypeDefinition() == typeof(ICollection<>) && !property.IsDefined(typeof(MemberOfAggregateAttribute)) &&
        IsReference(property.PropertyType.GetGenericArguments()[0]);
    /// <summary>
    /// A reference is any type that GameConfigurationHelper.Enumerables lists, with plug-in
    /// configurations excluded.
    /// </summary>
    private static bool IsReference(Type type) => GameConfigurationHelper.Enumerables.ContainsKey(type) && type != typeof(RENVOLOR.PlugIns.PlugInConfiguration);
}

/// <summary>Marks a read-side persistence conflict.</summary>
public sealed class ConfigurationReadConflictException(InvalidOperationException innerException) : Exception("Configuration is being edited. Retry this read after the edit completes.", innerException);
