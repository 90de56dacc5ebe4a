/*
 * Checks that a monster-kill race in the top race engine ranks participants only by monster kills
 * and ignores points of another kind.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.TopRaces;

public class TopRaceTests
{
    [Fact]
    public void AMonsterRaceRanksMonsterKillsAndNotPlayerKills()
    {
        var race = new TopRaceDefinition { Id = "monsters", Kind = TopRaceKind.MonsterKills, Period = TopRacePeriod.Daily };
        var engine = new TopRaceEngine(new TopRacesConfiguration { Races = [race] }, new TopRaceStore());
        var now = DateTime.UtcNow;
        var anna = new TopRaceParticipant("anna", "Anna", "anna", 0);
        var bert = new TopRaceParticipant("bert", "Bert", "bert", 1);

        engine.Add(anna, TopRaceKind.MonsterKills, 3, now);
        engine.Add(bert, TopRaceKind.MonsterKills, 5, now);
        // Anna's 10 PK kills must not count towards the monster race.
        engine.Add(anna, TopRaceKind.PkKills, 10, now);

        var run = engine.Run("monsters", now)!;
        Assert.Equal(["bert", "anna"], engine.Standings(race, run, TopRaceEngine.TableOf(race, 0)).Select(s => s.Entry.Key));
        // Anna is second with 3 kills, behind bert's 5.
        Assert.Equal((2, 3L), engine.RankOf(race, run, "anna"));
    }
}
