/*
 * Builds the list of wandering merchants once, when the periodic-task state is created for a game
 * context.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.WanderingMerchants;

public class WanderingMerchantsState : PeriodicTaskGameServerState
{
    public ICollection<MerchantSpawnState> Merchants { get; } = new List<MerchantSpawnState>();

    public WanderingMerchantsState(IGameContext context)
        : base(context)
    {
        // Find all definitions that
        // qualify as a merchant.
        foreach (var (definition, areas) in context.Configuration.Maps
                                                                 .SelectMany(m => m.MonsterSpawns
                                                                                   .Where(s => s.SpawnTrigger == SpawnTrigger.SentByEvent))
                                                                 .GroupBy(s => s.MonsterDefinition)
                                                                 .Where(s => s.Key is { IsActive: true })
                                                                 .Select(g => ( g.Key, g.ToList() ))
                                                                 .ToList())
        {
            var instance = new MerchantSpawnState(definition,
                                                  areas);

            // Merchants is filled only here; nothing in this class adds or removes entries later.
            Merchants.Add(instance);
        }
    }
}
