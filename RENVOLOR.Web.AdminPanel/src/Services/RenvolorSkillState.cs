/*
 * Positional record bundling five values with value-based equality.
 */
namespace RENVOLOR.Web.AdminPanel.Services;

public record RenvolorSkillState(int Number, char Letter, string Name, int RequiredLevel, bool Learned);
