namespace RENVOLOR.Interfaces;

/// <summary>
/// Lightweight metadata of a postbox letter (no body).
/// </summary>
public class LetterHeader
{
    public Guid Id { get; set; }
    public string SenderName { get; set; }
    public string ReceiverName { get; set; }
    public string Subject { get; set; }
    public DateTime LetterDate { get; set; }
    public bool ReadFlag { get; set; }

    /// <summary>
    /// Null names or subject print as empty; LetterDate uses the current culture's format.
    /// </summary>
    public override string ToString()
        => $"{SenderName} -> {ReceiverName} - {Subject} ({LetterDate})";
}
