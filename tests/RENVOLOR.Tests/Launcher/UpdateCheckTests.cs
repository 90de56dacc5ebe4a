/*
 * Runs the developer hub on a local port, serving a release folder with a 2.0.0 manifest and one
 * file. It then points a 1.0.0 installation at the hub through an environment variable. The
 * installation has a signature file and the hub's release has none, so the status check must
 * report no offer, with a "not signed" problem, and Start must refuse. The environment variable is
 * process-wide, which is why it is cleared in finally.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Tests.Launcher;

public class UpdateCheckTests
{
    /// <summary>
    /// Each call returns a new default HttpClient with no preset base address, so the updater must
    /// supply the hub address itself.
    /// </summary>
    private sealed class Clients : IHttpClientFactory
    {
        public HttpClient CreateClient(string name) => new();
    }

    [Fact]
    public async Task UnsignedOfferFromTheHubIsRefusedByASignedInstallation()
    {
        var hubFolder = Directory.CreateTempSubdirectory("renvolor-hub").FullName;
        var release = Directory.CreateDirectory(Path.Combine(hubFolder, "2.0.0", "files")).FullName;
        await File.WriteAllTextAsync(Path.Combine(release, "tool.txt"), "new");
        // The sha256 is the lowercase hex SHA-256 of the same three bytes written to tool.txt, and
        // size 3 matches them, so the file entry agrees with the file on disk.
        await File.WriteAllTextAsync(Path.Combine(hubFolder, "2.0.0", "manifest.json"), JsonSerializer.Serialize(new
        {
            version = "2.0.0",
            build = "b",
            files = new[] { new { path = "tool.txt", size = 3, sha256 = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData("new"u8)).ToLowerInvariant() } },
        }));
        // Port 0 lets the operating system choose a free port; the bound address can only be read
        // back from IServerAddressesFeature after StartAsync.
        await using var hub = DeveloperHub.DeveloperHubApp.Build(["--urls", "http://127.0.0.1:0"], hubFolder);
        await hub.StartAsync();
        var address = hub.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();

        var root = Directory.CreateTempSubdirectory("renvolor-install").FullName;
        await File.WriteAllTextAsync(Path.Combine(root, "manifest.json"), "{\"version\":\"1.0.0\",\"build\":\"a\",\"files\":[]}");
        await File.WriteAllTextAsync(Path.Combine(root, "version.json"), "{\"version\":\"1.0.0\"}");
        // The installation's signature file holds only an empty object; with this file present,
        // the unsigned offer below is refused.
        await File.WriteAllTextAsync(Path.Combine(root, RenvolorUpdater.SignatureFileName), "{}");
        Environment.SetEnvironmentVariable(DeveloperHubAddress.EnvironmentVariableName, address);
        try
        {
            var updater = new RenvolorUpdater(root, Path.Combine(root, "save"), 8080, 8095, new Clients(), NullLogger.Instance);
            var status = await updater.StatusAsync(check: true, CancellationToken.None);

            Assert.False(status.Available);
            Assert.Contains("not signed", status.OfferProblem);
            // The status check accepted no offer, so Start answers false with the no-newer-version
            // message instead of installing.
            Assert.Equal((false, "No newer version is offered."), updater.Start(() => Task.CompletedTask));
        }
        finally
        {
            // Clearing the variable keeps later tests in the same process from aiming at this hub
            // after it is disposed.
            Environment.SetEnvironmentVariable(DeveloperHubAddress.EnvironmentVariableName, null);
        }
    }
}
