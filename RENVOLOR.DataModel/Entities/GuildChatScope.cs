namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The GuildChatScope values.
/// </summary>
public enum GuildChatScope
{
    Guild,
    Alliance,
}
