/*
 * Carries an admin's character edit as nullable level, stat, zen and class fields, so a request
 * can include only some of them.
 */
namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class CharacterEditRequest
{
    public int? Level { get; set; }
    public int? MasterLevel { get; set; }
    public int? Resets { get; set; }
    public int? Strength { get; set; }
    public int? Agility { get; set; }
    public int? Vitality { get; set; }
    public int? Energy { get; set; }
    public int? Leadership { get; set; }
    public int? Zen { get; set; }
    public Guid? CharacterClassId { get; set; }
    /// <summary>
    /// The reason defaults to an empty string rather than null.
    /// </summary>
    public string Reason { get; set; } = string.Empty;
}
