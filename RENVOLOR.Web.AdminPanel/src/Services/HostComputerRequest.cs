/*
 * Decides whether a request came from this machine itself. The connection's remote address must be
 * loopback. The Host header must be "localhost" or a loopback IP literal. No proxy forwarding
 * header may be present. Any failed check returns false.
 */
using System.Net;
using Microsoft.AspNetCore.Http;

namespace RENVOLOR.Web.AdminPanel.Services;

public static class HostComputerRequest
{
    public static bool IsFromHostComputer(HttpContext? context)
    {
        var remoteAddress = context?.Connection.RemoteIpAddress;
        if (remoteAddress is null || !IPAddress.IsLoopback(remoteAddress))
        {
            return false;
        }

        var host = context!.Request.Host.Host;
        // Brackets are trimmed so an IPv6 Host such as "[::1]" parses as ::1 and passes.
        if (!string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
            && (!IPAddress.TryParse(host.Trim('[', ']'), out var hostAddress)
                || !IPAddress.IsLoopback(hostAddress)))
        {
            return false;
        }

        return !ForwardingHeaders.Any(context.Request.Headers.ContainsKey);
    }

    private static readonly string[] ForwardingHeaders =
    [
        "X-Forwarded-For",
        "X-Forwarded-Host",
        "X-Forwarded-Proto",
        "Forwarded",
        "X-Real-IP",
        "CF-Connecting-IP",
        "True-Client-IP",
        "Via"
    ];
}
