/*
 * Checks that a game server context whose join requirements ask for the IsVip attribute with a
 * minimum of 1 counts as VIP only.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.CashShop;

public class VipServerTests
{
    [Fact]
    public void AGameServerWhichRequiresVipIsVipOnly()
    {
        // The persistence, guild server and event publisher are unused proxies; only the server
        // configuration and its join requirements matter for this check.
        var context = new GameServerContext(1, new BasicModel.GameServerConfiguration(), new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, GameLogicTestContext.UnusedPersistence>(), new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance, DispatchProxy.Create<IGuildServer, GameLogicTestContext.UnusedPersistence>(), DispatchProxy.Create<IEventPublisher, GameLogicTestContext.UnusedPersistence>())
        {
            JoinRequirements = [new BasicModel.AttributeRequirement { Attribute = Stats.IsVip, MinimumValue = 1 }],
        };

        Assert.True(GameServerRateStore.IsVipOnly(context));
    }
}
