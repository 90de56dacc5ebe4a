/*
 * Sets up a running game server with an enabled castle siege configuration, activates the siege
 * plug-in and runs its periodic task once, and stores a guild registration directly through
 * persistence. It then drives CastleSiegeManagementService against that server. The test checks
 * that an out-of-range hunt tax is rejected, that valid taxes are applied and read back through a
 * snapshot, and that the page lists the registration. It also checks that removing the same
 * registration a second time fails.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The panel's castle siege administration over the siege of a running game server.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class CastleSiegeManagementServiceTests
{
    [DatabaseFact]
    public Task TaxesAndRegistrationsOfTheRunningSiegeAreChangedAndThePageListsTheRegistrations() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        var server = host.GameServers.Values.OfType<RENVOLOR.GameServer.GameServer>().First();
        using (var context = host.PersistenceContextProvider!.CreateNewConfigurationContext())
        {
            // The configuration is made in a configuration context and assigned to the server's
            // configuration, and that context is disposed without a save call. The siege therefore
            // works on this object as it is held in memory.
            var configuration = context.CreateNew<CastleSiegeConfiguration>();
            configuration.Enabled = true;
            server.Context.Configuration.CastleSiegeConfiguration = configuration;
        }

        // The periodic task is run once by hand instead of waiting for its schedule, so the siege
        // of this server is in place before the service is called.
        host.PlugInManager!.ActivatePlugIn(typeof(CastleSiegePlugIn).GUID);
        await host.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<CastleSiegePlugIn>().Single().ExecuteTaskAsync(server.Context);
        // No guild is stored under this fresh id, which is why the snapshot below marks the
        // registration as belonging to a deleted guild.
        var guildId = Guid.NewGuid();
        using (var context = host.PersistenceContextProvider.CreateNewTypedContext(typeof(CastleSiegeGuildRegistration), false, server.Context.Configuration))
        {
            var registration = context.CreateNew<CastleSiegeGuildRegistration>();
            registration.GuildId = guildId;
            registration.GuildName = "Gone";
            registration.Marks = 7;
            await context.SaveChangesAsync();
        }

        var siege = new CastleSiegeManagementService(host);
        // MaximumHuntTax plus one is the smallest rejected hunt tax, and the valid chaos and store
        // taxes of 1 and 2 do not keep the call from failing with InvalidValue.
        Assert.Equal(CastleSiegeAdministrationError.InvalidValue, (await siege.SetTaxesAsync(server.Id, 1, 2, CastleSiegeTaxProvider.MaximumHuntTax + 1)).Error);
        Assert.True((await siege.SetTaxesAsync(server.Id, 3, 4, 1000)).IsSuccess);
        var snapshot = (await siege.GetSnapshotAsync(server.Id)).Snapshot!;
        // The snapshot taken after a successful set reports the three values as given: chaos 3,
        // store 4, hunt 1000.
        Assert.Equal(((byte)3, (byte)4, 1000), (snapshot.ChaosTax, snapshot.StoreTax, snapshot.HuntTax));
        Assert.True(Assert.Single(snapshot.Registrations).IsGuildDeleted);
        using (var panel = new BunitContext())
        {
            // The page resolves this same service instance, so it shows the siege as the test left
            // it.
            panel.Services.AddSingleton(siege);
            var page = panel.Render<Web.AdminPanel.Pages.CastleSiege>();
            // Only the first three cells of the registrations table are compared: the first reads
            // 0, then come the stored guild name and its 7 marks.
            page.WaitForAssertion(() => Assert.Equal(["0", "Gone", "7"], page.FindAll("#castle-siege-registrations td").Take(3).Select(td => td.TextContent)));
        }

        Assert.True((await siege.RemoveRegistrationAsync(server.Id, guildId)).IsSuccess);
        // The first removal took the registration away, so a second removal of the same guild id
        // finds nothing and reports GuildNotFound instead of succeeding again.
        Assert.Equal(CastleSiegeAdministrationError.GuildNotFound, (await siege.RemoveRegistrationAsync(server.Id, guildId)).Error);
    });
}
