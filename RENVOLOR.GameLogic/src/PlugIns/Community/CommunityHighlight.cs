namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>One thing worth reading: a certain win, an uncertain result, or a clash between two heroes.</summary>
public sealed class CommunityHighlight
{
    public CommunityPostKind Kind { get; set; }
    /// <summary>
    /// There is one text per language, and nothing here requires either to be filled.
    /// </summary>
    public string TextEn { get; set; } = string.Empty;
    public string TextVi { get; set; } = string.Empty;
    public DateTime AtUtc { get; set; }
}
