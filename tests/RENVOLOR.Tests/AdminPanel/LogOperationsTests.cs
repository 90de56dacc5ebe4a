/*
 * Runs LogOperations.SearchAsync for an administrator over a log file written to a temporary
 * folder, and checks the filtering and masking of the result. The file holds three lines, and the
 * first lies a day before the searched range, so only the other two may match. Of those two, one
 * carries a network address and the other a password.
 */
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Tests.AdminPanel;

public class LogOperationsTests
{
    /// <summary>
    /// Answers every call with an actor that holds the Administrator role.
    /// </summary>
    private sealed class Administrator : IAdminOperationContext
    {
        public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => ValueTask.FromResult(new AdminActor("1", "host", "panel", [AdminRoles.Administrator]));
    }

    [Fact]
    public async Task TheSearchFindsTheLinesInRangeWithAddressesMaskedAndCredentialsWithheld()
    {
        var folder = Directory.CreateTempSubdirectory("renvolor-logs").FullName;
        await File.WriteAllLinesAsync(Path.Combine(folder, "server.log"),
        [
            "2026-12-12 10:00:00.000 +00:00 [INF] Player Alice logged in from 203.0.113.7",
            "2026-12-13 10:00:00.000 +00:00 [INF] Player Alice logged in from 203.0.113.7",
            "2026-12-13 10:00:01.000 +00:00 [WRN] Alice sent password hunter2",
        ]);
        var executor = new AdminOperationExecutor(new Administrator(), null!, new AdminWriteSettings(), NullLogger<AdminOperationExecutor>.Instance, new AdminAuditSettings());
        var operations = new LogOperations(new AdminLogAccess { LocalFilesAvailable = true, DirectoryPath = folder },
            new LoggingConfigurationService(Path.Combine(folder, "appsettings.json")), executor, TimeProvider.System);

        // The search term is lowercase while the file writes the name capitalised, so the match
        // has to ignore case.
        var result = await operations.SearchAsync("alice", DateTimeOffset.Parse("2026-12-13T00:00:00Z"), DateTimeOffset.Parse("2026-12-14T00:00:00Z"), null, 10, 0, CancellationToken.None);

        // The whole serialized result is searched, so the password may not survive in any of its
        // fields.
        var lines = result.ToJsonString();
        Assert.Equal(2, JsonNode.Parse(lines)!["lines"]!.AsArray().Count);
        Assert.Contains("logged in from [address]", lines);
        Assert.Contains("[redacted]", lines);
        Assert.DoesNotContain("hunter2", lines);
    }
}
