namespace RENVOLOR.Backend.API.Setup;

/// <summary>
/// Represents a request object for configuring the initial setup of the backend system, including administrative credentials,
/// network ports, and display language.
/// </summary>
/// <remarks>Use this type to specify all required parameters when initializing or updating backend system
/// configuration via a setup endpoint or configuration builder. The object is immutable once created.</remarks>
/// <param name="AdminPassword">The password assigned to the system administrator account.</param>
/// <param name="GameName">The name of the game or application instance being configured.</param>
/// <param name="PublicAddress">The public IP address or hostname that clients use to connect to the backend system.</param>
/// <param name="WebPort">The TCP port number to use for web server connections.</param>
/// <param name="AdminPort">The TCP port number to use for administrative interface connections.</param>
/// <param name="ConnectServerPort">The TCP port number to use for the connect server service.</param>
/// <param name="DatabasePort">The TCP port number to use for database connections.</param>
/// <param name="Language">The language code or identifier to use for the system interface (for example, "en" for English).</param>
internal sealed record ControlSetupRequest(
	string AdminPassword,
	string GameName,
	string PublicAddress,
	int WebPort,
	int AdminPort,
	int ConnectServerPort,
	int DatabasePort,
	string Language
);
