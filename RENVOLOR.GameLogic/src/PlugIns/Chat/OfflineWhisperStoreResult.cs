namespace RENVOLOR.GameLogic.PlugIns.Chat;

/// <summary>
/// Returns whether a whisper could be stored for the offline receiver.
/// </summary>
public enum OfflineWhisperStoreResult
{
    /// <summary>
    /// Stored is 0, so a default result reads as stored.
    /// </summary>
    Stored,
    ReceiverFull
}
