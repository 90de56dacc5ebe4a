/*
 * Builds the game server's start arguments and environment for one of two modes. Gateway mode
 * applies when the address is non-blank and accepted by HostSettingsValidator. Otherwise the
 * server resolves to loopback and the gateway variables are removed.
 */
using System.Globalization;

using RENVOLOR.Interfaces;

internal static class ServerStartArguments
{
    public const string LoopbackArgument = "-resolveIP:loopback";

    public static string[] For(string gameAddress)
    {
        var startArguments = new[] { "-autostart" };
        var resolveIpArgument = ResolveIpArgument(gameAddress);
        // The order is always "-autostart", then the resolve argument, then "-deamon".
        return startArguments.Append(resolveIpArgument).Append("-deamon").ToArray();
    }

    public static string ResolveIpArgument(string gameAddress)
    {
        // A blank or invalid address falls back to loopback.
        if (!IsGatewayMode(gameAddress)) return LoopbackArgument;
        var address = gameAddress.Trim();
        // "public" in any case becomes "-resolveIP:public". Any other valid address is appended
        // after trimming.
        return address.Equals("public", StringComparison.OrdinalIgnoreCase)
            ? "-resolveIP:public"
            : "-resolveIP:" + address;
    }

    public static bool IsGatewayMode(string gameAddress) =>
        !string.IsNullOrWhiteSpace(gameAddress) && HostSettingsValidator.IsValidGameAddress(gameAddress);

    public static void ApplyEnvironment(IDictionary<string, string> environment, string gameAddress, int refreshSeconds)
    {
        if (!IsGatewayMode(gameAddress))
        {
            // Removing the keys stops a reused environment from keeping gateway settings from an
            // earlier start.
            environment.Remove("RENVOLOR_GATEWAY_MODE");
            environment.Remove("RENVOLOR_ADDRESS_REFRESH_SECONDS");
            return;
        }

        environment["RENVOLOR_GATEWAY_MODE"] = "1";
        // Negative values are clamped to 0, so -5 is written as "0". The invariant culture keeps
        // the digits plain.
        environment["RENVOLOR_ADDRESS_REFRESH_SECONDS"] = Math.Max(0, refreshSeconds).ToString(CultureInfo.InvariantCulture);
    }
}
