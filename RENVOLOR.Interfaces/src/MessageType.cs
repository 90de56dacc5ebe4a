namespace RENVOLOR.Interfaces;

/// <summary>
/// How a server message is shown to the player.
/// </summary>
public enum MessageType : byte
{
    /// <summary>Golden text in the center of the screen.</summary>
    GoldenCenter,

    /// <summary>Blue text in the message area.</summary>
    BlueNormal,

    /// <summary>Blue text in the center of the screen.</summary>
    BlueCenter,

    /// <summary>A message sliding through the top of the screen.</summary>
    Slide,

    /// <summary>An informational message.</summary>
    Information,

    /// <summary>A notice.</summary>
    Notice,

    /// <summary>A warning.</summary>
    Warning,

    /// <summary>A welcome message.</summary>
    Welcome,

    /// <summary>Same as <see cref="GoldenCenter"/>.</summary>
    Golden = GoldenCenter,

    /// <summary>Same as <see cref="BlueNormal"/>.</summary>
    Blue = BlueNormal,
}
