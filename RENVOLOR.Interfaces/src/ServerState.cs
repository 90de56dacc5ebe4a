namespace RENVOLOR.Interfaces;

/// <summary>
/// The state of a manageable server.
/// </summary>
public enum ServerState
{
    /// <summary>Created, not yet initialized.</summary>
    New,

    /// <summary>Loading its data.</summary>
    Loading,

    /// <summary>Starting.</summary>
    Starting,

    /// <summary>Started and serving.</summary>
    Started,

    /// <summary>Shutting down.</summary>
    Stopping,

    /// <summary>Stopped.</summary>
    Stopped,

    /// <summary>Same as <see cref="Started"/>.</summary>
    Running = Started,

    /// <summary>Same as <see cref="Started"/>.</summary>
    Online = Started,

    /// <summary>Same as <see cref="Started"/>.</summary>
    Available = Started,

    /// <summary>Same as <see cref="Stopped"/>.</summary>
    Offline = Stopped,

    /// <summary>Same as <see cref="Stopped"/>.</summary>
    Unavailable = Stopped,
}
