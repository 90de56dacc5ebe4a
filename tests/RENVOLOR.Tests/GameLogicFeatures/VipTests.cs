/*
 * Checks that a VIP wallet purchase is refused when the account has no coins. The wallet's state
 * store lives in a temporary directory that is deleted afterwards. The player context is
 * NoCoinHistory, a DispatchProxy that answers only the coin grant lookup, with null, and throws
 * for any other call, so any other persistence call fails the test.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Persistence;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class VipTests
{
    [Fact]
    public async Task AWalletPurchaseIsRefusedForWantOfCoins()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var wallet = new VipWallet(new VipConfiguration { Enabled = true }, VipStateStore.Open(Path.Combine(dir, "vip.json")), new BasicModel.GameConfiguration(), NullLogger.Instance);
            var account = new BasicModel.Account { Id = Guid.NewGuid(), LoginName = "player" };
            var saved = false;

            // The callback sets saved to true if the wallet ever invokes it; the assertion expects
            // it was never called.
            var result = await wallet.PurchaseAsync(DispatchProxy.Create<IPlayerContext, NoCoinHistory>(), account, Guid.NewGuid(), 1, 30, DateTime.UtcNow, () => ValueTask.FromResult(saved = true));

            Assert.Equal((VipWalletFailure.Refused, VipRuleResult.InsufficientCoins, false), (result.Status, result.Rule, saved));
        }
        finally
        {
            // The recursive delete removes the store file along with the directory, even when an
            // assertion has failed.
            Directory.Delete(dir, true);
        }
    }

    /// <summary>A player context whose account has no coin history yet.</summary>
    public class NoCoinHistory : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IPlayerContext.GetCashShopCoinGrantByReferenceAsync) => ValueTask.FromResult<RENVOLOR.DataModel.Entities.CashShopCoinGrant?>(null),
            _ => throw new NotSupportedException(targetMethod?.Name),
        };
    }
}
