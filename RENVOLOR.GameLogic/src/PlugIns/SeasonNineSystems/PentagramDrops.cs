/*
 * Rolls a random pentagram or errtel drop against two chances out of 10,000 each. The pentagram
 * roll comes first. If it succeeds but no pentagram definitions exist, the errtel roll still runs.
 * At most one item is returned, and null means nothing dropped.
 */
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

public static class PentagramDrops
{
    private static readonly short[] ErrtelNumbers = [221, 231, 241, 251, 261];

    public static TemporaryItem? Roll(IGameContext gameContext, SeasonNineSystemsConfiguration configuration)
    {
        if (configuration.PentagramDropChance > 0
            && PentagramActions.NextRandom(10_000) < configuration.PentagramDropChance)
        {
            // Candidates are taken from the game's item definitions, not the catalog.
            List<ItemDefinition> pentagrams = gameContext.Configuration.Items
                .Where(Pentagram.IsPentagram).ToList();
            if (pentagrams.Count > 0)
                return new TemporaryItem
                {
                    Definition = pentagrams[PentagramActions.NextRandom(pentagrams.Count)],
                    Durability = 1,
                    PentagramElement = (byte)(1 + PentagramActions.NextRandom(5))
                };
        }

        if (configuration.ErrtelDropChance > 0
            && PentagramActions.NextRandom(10_000) < configuration.ErrtelDropChance)
        {
            short number = ErrtelNumbers[PentagramActions.NextRandom(ErrtelNumbers.Length)];
            // The errtel needs both a group-12 definition for the chosen number and at least one
            // rank-1 option. If either is missing, nothing drops.
            ItemDefinition? definition = gameContext.Configuration.Items
                .FirstOrDefault(d => d.Group == 12 && d.Number == number);
            List<ErrtelOptionSetting> rank1 = PentagramData.Options(configuration)
                .Where(o => o.ErrtelNumber == number && o.Rank == 1).ToList();
            if (definition is not null && rank1.Count > 0)
            {
                TemporaryItem reward = new()
                {
                    Definition = definition,
                    Durability = 1
                };
                // A new errtel carries exactly one random rank-1 option at level 0.
                Pentagram.WriteErrtel(reward, new ErrtelInfo(number, (PentagramElement)(byte)(1 + PentagramActions.NextRandom(5)),
                    new[] { (rank1[PentagramActions.NextRandom(rank1.Count)].Index, (byte)0) }));
                return reward;
            }
        }
        return null;
    }
}
