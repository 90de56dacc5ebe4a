/*
 * Fills the scalar properties of an AdminUser while JSON is read with reference resolution. The
 * constructor passes the PropertyDescriptions table and the ignored types to the base converter.
 * ReadPropertyValue takes an index that is a position in that table, reads a value of the listed
 * type and assigns it to the target. No entry is a collection, so ReadCollectionItem throws for
 * any index it receives.
 */
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// Reads the scalar properties of <see cref="AdminUser"/> during reference-resolving
/// JSON deserialization.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class AdminUserReferenceResolvingConverter : ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.AdminAuth.AdminUser>
{
    /// <summary>Initializes the converter with its property descriptions and ignored types.</summary>
    public AdminUserReferenceResolvingConverter(global::System.Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    /// <inheritdoc />
    protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, global::RENVOLOR.Persistence.AdminAuth.AdminUser target, global::System.Text.Json.JsonSerializerOptions options)
    {
        // Case numbers match positions in PropertyDescriptions, e.g. index 4 is the fifth entry,
        // PasswordHash. Adding, removing or reordering an entry there means renumbering these
        // cases to match.
        switch (index)
        {
            // Non-nullable value types such as Guid are assigned unconditionally, so whatever
            // ReadValue returns replaces the current Id.
            case 0: { var _cp_0 = ReadValue<global::System.Guid>(ref reader, options); target.Id = _cp_0; break; }
            // A null string read from JSON leaves the target's current LoginName as it was instead
            // of writing null into it. The same guard applies to every string case below.
            case 1: { var _cp_1 = ReadValue<global::System.String>(ref reader, options); if (_cp_1 != null) { target.LoginName = _cp_1; } break; }
            case 2: { var _cp_2 = ReadValue<global::System.String>(ref reader, options); if (_cp_2 != null) { target.NormalizedLoginName = _cp_2; } break; }
            case 3: { var _cp_3 = ReadValue<global::System.String>(ref reader, options); if (_cp_3 != null) { target.Email = _cp_3; } break; }
            case 4: { var _cp_4 = ReadValue<global::System.String>(ref reader, options); if (_cp_4 != null) { target.PasswordHash = _cp_4; } break; }
            case 5: { var _cp_5 = ReadValue<global::System.String>(ref reader, options); if (_cp_5 != null) { target.SecurityStamp = _cp_5; } break; }
            case 6: { var _cp_6 = ReadValue<global::System.String>(ref reader, options); if (_cp_6 != null) { target.Roles = _cp_6; } break; }
            // Booleans, Int64 and Int32 values are assigned without a check, just like the Guid in
            // case 0.
            case 7: { var _cp_7 = ReadValue<global::System.Boolean>(ref reader, options); target.IsTwoFactorEnabled = _cp_7; break; }
            case 8: { var _cp_8 = ReadValue<global::System.String>(ref reader, options); if (_cp_8 != null) { target.ProtectedAuthenticatorKey = _cp_8; } break; }
            case 9: { var _cp_9 = ReadValue<global::System.String>(ref reader, options); if (_cp_9 != null) { target.RecoveryCodeHashes = _cp_9; } break; }
            case 10: { var _cp_10 = ReadValue<global::System.Int64>(ref reader, options); target.LastAcceptedTotpStep = _cp_10; break; }
            case 11: { var _cp_11 = ReadValue<global::System.Int32>(ref reader, options); target.AccessFailedCount = _cp_11; break; }
            // A JSON null yields no value and the assignment is skipped. A null in the input
            // therefore cannot clear a LockoutEnd that the target already holds.
            case 12: { var _cp_12 = ReadValue<global::System.DateTimeOffset?>(ref reader, options); if (_cp_12.HasValue) { target.LockoutEnd = _cp_12; } break; }
            case 13: { var _cp_13 = ReadValue<global::System.Boolean>(ref reader, options); target.IsDisabled = _cp_13; break; }
            case 14: { var _cp_14 = ReadValue<global::System.DateTime>(ref reader, options); target.CreatedAt = _cp_14; break; }
            // LastLoginAt is guarded the same way as LockoutEnd, so a null leaves any earlier
            // login time in place.
            case 15: { var _cp_15 = ReadValue<global::System.DateTime?>(ref reader, options); if (_cp_15.HasValue) { target.LastLoginAt = _cp_15; } break; }
            // Any index outside 0 to 15 has no matching property and throws instead of being
            // silently ignored.
            default: throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <inheritdoc />
    protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, global::RENVOLOR.Persistence.AdminAuth.AdminUser target, global::System.Text.Json.JsonSerializerOptions options)
        => throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);

    /// <summary>
    /// These sixteen entries define the property names and value types, and their order sets the
    /// indices used by ReadPropertyValue. Every entry passes false as the third argument.
    /// </summary>
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(global::System.Guid), false),
        new("LoginName", typeof(global::System.String), false),
        new("NormalizedLoginName", typeof(global::System.String), false),
        new("Email", typeof(global::System.String), false),
        new("PasswordHash", typeof(global::System.String), false),
        new("SecurityStamp", typeof(global::System.String), false),
        new("Roles", typeof(global::System.String), false),
        new("IsTwoFactorEnabled", typeof(global::System.Boolean), false),
        new("ProtectedAuthenticatorKey", typeof(global::System.String), false),
        new("RecoveryCodeHashes", typeof(global::System.String), false),
        new("LastAcceptedTotpStep", typeof(global::System.Int64), false),
        new("AccessFailedCount", typeof(global::System.Int32), false),
        new("LockoutEnd", typeof(global::System.DateTimeOffset?), false),
        new("IsDisabled", typeof(global::System.Boolean), false),
        new("CreatedAt", typeof(global::System.DateTime), false),
        new("LastLoginAt", typeof(global::System.DateTime?), false),
    };
}
