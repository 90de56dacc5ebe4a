/*
 * Carries credentials, character, code and an optional device id for gift code redemption.
 */
namespace RENVOLOR.Web.AdminPanel.API;

public sealed record GiftCodeRedeemRequest(
    string LoginName,
    string Password,
    string Character,
    string Code,
    string? DeviceId = null);
