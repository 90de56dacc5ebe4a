namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The AccountNotificationTypes values.
/// </summary>
[Flags]
public enum AccountNotificationTypes
{
    None = 0,
    Login = 1 << 0,
    Purchase = 1 << 1,
    GuildChat = 1 << 2,
}
