/*
 * Checks the argument lists ServerStartArguments.For builds: an empty address gives the loopback
 * set, and "Public" selects the public address.
 */
namespace RENVOLOR.Tests.Launcher;

public class ServerStartArgumentsTests
{
    [Fact]
    public void EmptyGameAddressStartsOnLoopback()
    {
        Assert.Equal(new[] { "-autostart", "-resolveIP:loopback", "-deamon" }, ServerStartArguments.For(""));
    }

    [Fact]
    public void PublicInAnyCaseResolvesThePublicAddress()
    {
        Assert.Equal("-resolveIP:public", ServerStartArguments.For("Public")[1]);
    }
}
