namespace RENVOLOR.Interfaces;

using System.ComponentModel;

/// <summary>
/// A server which the admin panel lists, starts and stops. Changes of its state and
/// connection count are announced through <see cref="INotifyPropertyChanged.PropertyChanged"/>.
/// </summary>
public interface IManageableServer : INotifyPropertyChanged
{
    /// <summary>Gets the identifier, unique within its <see cref="Type"/>.</summary>
    int Id { get; }

    /// <summary>Gets the description.</summary>
    string Description { get; }

    /// <summary>Gets the kind of the server.</summary>
    ServerType Type { get; }

    /// <summary>Gets the current state.</summary>
    ServerState ServerState { get; }

    /// <summary>Gets the number of current connections.</summary>
    int CurrentConnections { get; }

    /// <summary>Gets the maximum number of connections; <see cref="int.MaxValue"/> means no limit.</summary>
    int MaximumConnections { get; }

    /// <summary>Starts the server.</summary>
    ValueTask StartAsync();

    /// <summary>Shuts the server down.</summary>
    ValueTask ShutdownAsync();
}
