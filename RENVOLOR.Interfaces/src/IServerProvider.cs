namespace RENVOLOR.Interfaces;

/// <summary>
/// Provides the servers of this host. An implementation which replaces the list announces it
/// as a change of <see cref="Servers"/> through <see cref="System.ComponentModel.INotifyPropertyChanged"/>.
/// </summary>
public interface IServerProvider
{
    /// <summary>Gets the servers.</summary>
    IList<IManageableServer> Servers { get; }
}
