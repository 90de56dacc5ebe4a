namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>The outcome of learning or removing a character's skill.</summary>
public enum RenvolorSkillChangeStatus
{
    /// <summary>
    /// The values take their numbers from this order; append new outcomes.
    /// </summary>
    Learned,
    Removed,
    Unchanged,
    CharacterNotFound,
    SkillNotOfClass,
    AccountBusy,
    NotInGame,
    ServerUnavailable,
    Granted = Learned,
    CharacterNotInGame = NotInGame,
}
