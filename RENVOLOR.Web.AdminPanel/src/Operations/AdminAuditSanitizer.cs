/*
 * Turns any value into audit-log JSON in two passes. Serialization with web defaults and string
 * enums drops members carrying SecretAttribute. Redact then walks the resulting node tree and
 * replaces members whose names look secret with "[redacted]". Serialize is the only entry point,
 * and Options and SecretNames are shared read-only state.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Request/response/change serialization with recursive redaction of secret value objects and explicit secret types.
/// </summary>
internal static class AdminAuditSanitizer
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
    {
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { ExcludeSecrets } },
        Converters = { new JsonStringEnumConverter() }
    };

    private static readonly string[] SecretNames =
        ["password", "secret", "token", "securitycode", "keyhash", "authorization", "cookie",
         "credential", "recoverycode", "apikey", "privatekey"];

    // Members marked with [Secret] are not serialized at all; the name-based redaction below covers the rest.
    private static void ExcludeSecrets(JsonTypeInfo type)
    {
        foreach (var property in type.Properties.Where(p =>
            p.AttributeProvider?.IsDefined(typeof(SecretAttribute), inherit: true) == true))
            property.ShouldSerialize = static (_, _) => false;
    }

    /// <summary>Serialize a value for the audit log, redacting secret-looking JSON members.</summary>
    internal static string Serialize(object? value)
    {
        var node = JsonSerializer.SerializeToNode(value, Options);
        Redact(node);
        // A null input produces a null node, so the literal text "null" is returned.
        return node?.ToJsonString() ?? "null";
    }

    private static void Redact(JsonNode? node)
    {
        switch (node)
        {
            case JsonObject obj:
                // Keys are copied to an array first because the loop assigns to obj[name] while
                // iterating.
                foreach (var name in obj.Select(p => p.Key).ToArray())
                {
                    // A name containing a secret word is redacted when its value is an object, an
                    // array, null or a string, or when the name equals a secret word exactly.
                    // Other primitives under partial matches are kept and recursed into. For
                    // example, "tokenCount": 3 stays, while "token": 3 and "apiKeyHash": "x" both
                    // become "[redacted]".
                    if (SecretNames.Any(s => name.Contains(s, StringComparison.OrdinalIgnoreCase)) &&
                        (obj[name] is not JsonValue value ||
                         value.TryGetValue(out string? _) ||
                         SecretNames.Contains(name, StringComparer.OrdinalIgnoreCase)))
                        obj[name] = "[redacted]";
                    else
                        Redact(obj[name]);
                }
                break;
            case JsonArray arr:
                foreach (var item in arr) Redact(item);
                break;
        }
    }
}
