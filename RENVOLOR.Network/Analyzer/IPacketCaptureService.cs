namespace RENVOLOR.Network.Analyzer;

/// <summary>
/// A service that captures the packets of the server's connections. The admin panel offers its packet
/// analyzer page only when one is registered.
/// </summary>
public interface IPacketCaptureService
{
}
