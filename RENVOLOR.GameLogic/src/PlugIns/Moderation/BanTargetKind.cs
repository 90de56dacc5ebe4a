namespace RENVOLOR.GameLogic.PlugIns.Moderation;

/// <summary>
/// Names whose access a ban removes.
/// </summary>
public enum BanTargetKind
{
    /// <summary>
    /// Values follow declaration order, from AccountBan at 0 to DeviceBan at 5.
    /// </summary>
    AccountBan,
    CharacterBan,
    AccountMute,
    CharacterMute,
    NetworkBan,
    DeviceBan,

    /// <summary>
    /// The names under which the panel's operations and the website name the same kinds.
    /// </summary>
    Account = AccountBan,
    Character = CharacterBan,
    AccountChat = AccountMute,
    AccountChatMute = AccountMute,
    CharacterChat = CharacterMute,
    CharacterChatMute = CharacterMute,
    NetworkIdHash = NetworkBan,
    HardwareId = DeviceBan,
}
