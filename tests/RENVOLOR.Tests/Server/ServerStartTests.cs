namespace RENVOLOR.Tests.Server;

using System.Collections;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.Interfaces;
using RENVOLOR.Launcher;
using RENVOLOR.Network;
using RENVOLOR.Startup;

public class ServerStartTests
{
    [Fact]
    public void ReadsTheArgumentsAndEnvironmentTheLauncherGives()
    {
        var environment = new Dictionary<string, string> { [RenvolorSeasonInstance.EnvironmentVariableName] = "s9" };
        ServerStartArguments.ApplyEnvironment(environment, "public", 120);

        var options = ServerStartOptions.Parse(ServerStartArguments.For("public"), new Hashtable(environment), AppContext.BaseDirectory);

        Assert.True(options.AutoStart);
        Assert.True(options.Daemon);
        Assert.Equal(IpResolverType.Public, options.IpResolver);
        Assert.True(options.GatewayMode);
        Assert.Equal(TimeSpan.FromSeconds(120), options.AddressRefresh);
        Assert.Equal(44506, options.ConnectServerPort(new HostSettings()));
        Assert.Equal("http://127.0.0.1:8096", options.AdminUrl(new HostSettings()));
    }

    [Fact]
    public void AGivenAddressIsToldTheClients()
    {
        var options = ServerStartOptions.Parse(ServerStartArguments.For("play.example.org"), new Hashtable(), AppContext.BaseDirectory);

        Assert.Equal(IpResolverType.Custom, options.IpResolver);
        Assert.Equal("play.example.org", new AdvertisedAddress(options, new HostSettings(), NullLogger.Instance).Get());
    }

    [Fact]
    public async Task TheStartPrintsTheLauncherMarkersAndTheConnectServerAnswersTheClient()
    {
        var output = new StringWriter();
        var options = ServerStartOptions.Parse(ServerStartArguments.For(string.Empty), new Hashtable(), AppContext.BaseDirectory);
        await using var host = new ServerHost(options, new HostSettings { ConnectServerPort = 0 }, NullLoggerFactory.Instance, output);

        await host.StartAsync(CancellationToken.None);
        host.ConnectServer!.RegisterGameServer(1, 55901, () => 25);
        await using var client = await GameClient.GameClient.ConnectAsync("127.0.0.1", host.ConnectServer.Port);
        var servers = await client.RequestServerListAsync(TimeSpan.FromSeconds(5));
        var address = await client.RequestConnectionInfoAsync(1, TimeSpan.FromSeconds(5));

        var markers = output.ToString().Split(Environment.NewLine).Select(LaunchProgress.MarkerFromLine).OfType<ServerMarker>().ToList();
        Assert.Equal([ServerMarker.CreatingHost, ServerMarker.HostCreated, ServerMarker.StartingHost, ServerMarker.HostStarted], markers);
        Assert.Equal([((ushort)1, (byte)25)], servers);
        Assert.Equal(("127.0.0.1", 55901), address);
    }
}
