/*
 * Drives a bank top-up end to end on a running server: it activates the bank top-up plug-in with
 * one receiving account, creates a player account, reserves a transfer code through
 * /api/topup/pending, then reports a matching incoming transfer to /api/topup/sepay. The report
 * must be refused with a wrong key, accepted with the right one and accepted again when repeated,
 * yet leave only one pending coin grant. Finally the status for the ticket must read credited.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.EntityFramework;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>Bank top-ups through the panel's top-up endpoints.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class BankTopUpTests
{
    [DatabaseFact]
    public Task ATransferReportedForAReservedCodeCreditsItsCoinsOnce() => AdminPanelHostTests.WithServerAsync(async (http, host) =>
    {
        var configurationSource = host.ConfigurationSource!;
        var gameConfiguration = await configurationSource.GetOwnerAsync(Guid.Empty);
        var configurationContext = await configurationSource.GetContextAsync();
        // An existing plug-in configuration is reused, otherwise one is created in the same
        // context so SaveChangesAsync below stores it.
        var plugIn = gameConfiguration.PlugInConfigurations.FirstOrDefault(c => c.TypeId == typeof(BankTopUpPlugIn).GUID);
        if (plugIn is null)
        {
            plugIn = configurationContext.CreateNew<PlugInConfiguration>();
            plugIn.TypeId = typeof(BankTopUpPlugIn).GUID;
            gameConfiguration.PlugInConfigurations.Add(plugIn);
        }

        plugIn.IsActive = true;
        // Worked example: 50000 VND at VndPerCoin 100 gives 500 coins, and 50000 is above
        // MinimumVnd 10000.
        plugIn.SetConfiguration(new BankTopUpConfiguration
        {
            Accounts = [new BankTopUpAccount { Bin = "970436", Number = "0123456789", Holder = "HOST" }],
            VndPerCoin = 100, MinimumVnd = 10000, TransferPrefix = "RV", SepayApiKey = "sepay-key",
        });
        await configurationContext.SaveChangesAsync();
        using var players = host.PersistenceContextProvider!.CreateNewPlayerContext(gameConfiguration);
        players.CreateNew<Account>().LoginName = "TopUp";
        await players.SaveChangesAsync();

        // bin and number are those of the one configured account; the answer carries the code to
        // put in the transfer text.
        var pending = await http.PostAsJsonAsync("/api/topup/pending", new { ticket = "ticket0123456789ab", account = "TopUp", amount = 50000, bin = "970436", number = "0123456789" });
        Assert.Equal(HttpStatusCode.OK, pending.StatusCode);
        var code = JsonDocument.Parse(await pending.Content.ReadAsStringAsync()).RootElement.GetProperty("code").GetString();
        // The content holds the reserved code inside other text, and the amount and account number
        // match the reservation.
        var transfer = new { id = "tx-1", transferType = "in", transferAmount = 50000, content = "chuyen tien " + code, accountNumber = "0123456789", referenceCode = "FT1" };

        Assert.Equal(HttpStatusCode.Unauthorized, (await SepayAsync(http, "wrong-key", transfer)).StatusCode);
        Assert.Equal(HttpStatusCode.Created, (await SepayAsync(http, "sepay-key", transfer)).StatusCode);
        // The same transfer id reported again is still answered 201 but must add no second grant,
        // as Assert.Single below checks.
        Assert.Equal(HttpStatusCode.Created, (await SepayAsync(http, "sepay-key", transfer)).StatusCode);

        var account = await players.GetAccountByLoginNameAsync("TopUp");
        var grant = Assert.Single(await players.GetPendingCashShopCoinGrantsAsync(account.GetId()));
        // 50000 VND / 100 VND per coin = 500.
        Assert.Equal(500, grant.Amount);
        var status = await http.GetStringAsync("/api/topup/status?t=ticket0123456789ab");
        Assert.Contains("\"credited\"", status, StringComparison.Ordinal);
    });

    private static Task<HttpResponseMessage> SepayAsync(HttpClient http, string key, object transfer)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, "/api/topup/sepay") { Content = JsonContent.Create(transfer) };
        // The header value is the scheme "Apikey" followed by the key.
        request.Headers.TryAddWithoutValidation("Authorization", "Apikey " + key);
        return http.SendAsync(request);
    }
}
