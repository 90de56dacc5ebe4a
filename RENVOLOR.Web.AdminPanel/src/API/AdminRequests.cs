/*
 * Immutable request records for the admin API: each carries a login name and password, and some
 * add an address, item, PIN, character, action or optional integer values that default to null.
 */
namespace RENVOLOR.Web.AdminPanel.API;

public sealed record SafetyLoginRequest(string LoginName, string Password, string? Address = null);

public sealed record SafetyItemRequest(string LoginName, string Password, Guid ItemId, bool Unlock, string Pin, string? Address = null);

public sealed record ResetAccountRequest(string LoginName, string Password);

public sealed record ResetActionRequest(string LoginName, string Password, string Character, string Action, int? Str = null, int? Agi = null, int? Vit = null, int? Ene = null, int? Cmd = null);
