namespace RENVOLOR.Persistence;

/// <summary>
/// A whisper message which was sent from the server of another season.
/// </summary>
/// <param name="Id">The id of the message.</param>
/// <param name="From">The name of the sending character.</param>
/// <param name="FromSeason">The season instance of the sender.</param>
/// <param name="ToCharacter">The name of the receiving character.</param>
/// <param name="Text">The message text.</param>
public sealed record CrossWhisper(long Id, string From, string FromSeason, string ToCharacter, string Text);
