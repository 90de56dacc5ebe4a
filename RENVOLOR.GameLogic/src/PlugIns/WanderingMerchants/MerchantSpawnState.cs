using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.NPC;

namespace RENVOLOR.GameLogic.PlugIns.WanderingMerchants;

public class MerchantSpawnState(MonsterDefinition merchantDefinition, List<MonsterSpawnArea> possibleSpawns)
{
    public MonsterDefinition MerchantDefinition { get; set; } = merchantDefinition;
    public List<MonsterSpawnArea> PossibleSpawns { get; } = possibleSpawns;

    /// <summary>
    /// Null while no merchant is out. NextWanderingAt then means the earliest spawn check, ten
    /// seconds after this state is made.
    /// </summary>
    public NonPlayerCharacter? Merchant { get; set; }
    /// <summary>
    /// If a merchant is spawned, this is the earliest time when it should go to wander.
    /// 
    /// If a merchant is not spawned, this is the earliest time when it should be considered for spawning.
    /// </summary>
    public DateTime NextWanderingAt { get; set; } = DateTime.UtcNow.AddSeconds(10);
}
