/*
 * Defines request bodies for the password-reset and state-change endpoints, each requiring a
 * reason of at most 1000 characters. State is nullable so that a missing value can be rejected,
 * and it is read from JSON by the enum name.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Web.AdminPanel.API;

public sealed class AccountPasswordChange
{
    [Required, DataType(DataType.Password)] public string Password { get; set; } = string.Empty;
    [Required, StringLength(1000)] public string Reason { get; set; } = string.Empty;
}

public sealed class AccountStateChange
{
    [Required, EnumDataType(typeof(AccountState)), JsonConverter(typeof(JsonStringEnumConverter))] public AccountState? State { get; set; }
    [Required, StringLength(1000)] public string Reason { get; set; } = string.Empty;
}
