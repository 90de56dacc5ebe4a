/*
 * Immutable view of one character for admin tools: identity, account login, online state with an
 * optional server, status, class, map position and stats.
 */
namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed record CharacterToolSnapshot(Guid CharacterId, string CharacterName,
    string AccountLogin, bool IsOnline, int? OnlineServerId, string CharacterStatusName,
    Guid CharacterClassId, string CharacterClassName, ushort MapNumber, string MapName,
    byte X, byte Y, int Level, int MasterLevel, int Resets, int Strength, int Agility,
    int Vitality, int Energy, int Leadership, int Zen);
