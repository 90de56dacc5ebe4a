/// <summary>
/// One realm endpoint as the relay finds it by its advertised port: the realm and role it belongs to,
/// the port the game listens on, and the bridge port when the realm has bound one.
/// </summary>
internal sealed record RelayEndpoint(string Realm, string Role, int AdvertisedPort, int PrimaryPort, int? BridgePort);
