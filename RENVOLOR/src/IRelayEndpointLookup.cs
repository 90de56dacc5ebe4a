/// <summary>
/// Reports whether a snapshot is held and resolves an advertised port to a RelayEndpoint.
/// </summary>
internal interface IRelayEndpointLookup
{
    bool HasSnapshot { get; }

    RelayEndpoint FindAdvertised(int advertisedPort);
}
