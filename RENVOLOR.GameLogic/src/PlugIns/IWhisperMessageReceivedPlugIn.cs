using System.Runtime.InteropServices;
using System.ComponentModel;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which will be executed when a whispered chat message arrives.
/// </summary>
[PlugInPoint("Whisper chat message received", "Plugins which will be executed when a whispered chat message arrives.")]
[GuidAttribute("A4BA9FA4-AEDA-49D2-800C-139639C3D901")]
public interface IWhisperMessageReceivedPlugIn
{
    /// <summary>
    /// Is called when a whisper message was received and the receiver got online.
    /// </summary>
    /// <param name="sender">The sender of the message.</param>
    /// <param name="receiver">The receiver of the message.</param>
    /// <param name="message">The received chat message.</param>
    /// <param name="cancelEventArgs">The event arguments.</param>
    void WhisperMessageReceived(Player sender, Player receiver, string message, CancelEventArgs cancelEventArgs);
}
