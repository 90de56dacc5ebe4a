namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>A character of an account with the RENVOLOR skills of its class.</summary>
/// <param name="CharacterName">The name of the character.</param>
/// <param name="ClassName">The name of the character's class.</param>
/// <param name="Level">The level of the character.</param>
/// <param name="Online"><c>true</c> when the account is on a game server.</param>
/// <param name="Skills">The skills of the class and whether each is learned.</param>
public record RenvolorCharacterSkills(string CharacterName, string ClassName, int Level, bool Online, IReadOnlyList<RenvolorSkillState> Skills);
