/*
 * Checks how the host account command line is recognised and parsed, and the exit code and message
 * it gives for a usage error.
 */
namespace RENVOLOR.Tests.Launcher;

public class HostAccountCliTests
{
    [Fact]
    public async Task CreateAdminWithoutAnAddressIsAUsageError()
    {
        var output = new StringWriter();
        Assert.True(HostAccountCliArguments.IsHostAccountCommand(["--create-admin", "--name", "boss"]));
        // Exit code 2 marks the missing --email as a usage error.
        Assert.Equal(2, await HostAccountCli.RunAsync(["--create-admin", "--name", "boss"], TextReader.Null, output));
        Assert.Contains("--create-admin needs --email", output.ToString());
    }

    [Fact]
    public void BothCommandsAtOnceAreNeitherAndAValueMayStartWithADash()
    {
        // Asking for both commands at once parses to null.
        Assert.Null(HostAccountCliArguments.Parse(["--create-admin", "--reset-admin-password"]));
        // "-admin-" is taken as the value of --name, not as another option.
        var parsed = HostAccountCliArguments.Parse(["--reset-admin-password", "--name", "-admin-"]);
        Assert.True(parsed.Reset);
        Assert.Equal("-admin-", parsed.Name);
    }
}
