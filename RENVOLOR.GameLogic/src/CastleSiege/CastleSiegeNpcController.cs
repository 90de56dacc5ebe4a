using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CastleSiege.Intelligence;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Views.CastleSiege;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Holds the NPCs of the castle siege: one runtime entry per configured NPC, with its persisted state
/// (gates and statues) and its spawned instance on the siege map.
/// </summary>
public sealed class CastleSiegeNpcController
{
    private readonly CastleSiegeContext context;

    private readonly List<CastleSiegeNpcRuntime> npcs = [];

    private readonly Dictionary<CastleSiegeNpcRuntime, CastleSiegeNpcIntelligenceBase> intelligences = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeNpcController"/> class.
    /// </summary>
    /// <param name="context">The siege context.</param>
    public CastleSiegeNpcController(CastleSiegeContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Gets the NPC entries.
    /// </summary>
    public IReadOnlyList<CastleSiegeNpcRuntime> Npcs => this.npcs;

    /// <summary>
    /// Creates the entries of the configured NPCs; a persisted NPC gets its stored state, or a new one at full health.
    /// </summary>
    public void Initialize()
    {
        this.npcs.Clear();
        foreach (var definition in this.context.Configuration.NpcDefinitions ?? [])
        {
            var number = definition.MonsterDefinition?.Number ?? 0;
            CastleSiegeNpcState? state = null;
            if (definition.IsPersistedToDatabase)
            {
                state = this.context.SiegeData.NpcStates?.FirstOrDefault(s => s.MonsterNumber == number && s.InstanceId == definition.InstanceId);
                if (state is null)
                {
                    state = this.context.CreateNpcState();
                    state.MonsterNumber = number;
                    state.InstanceId = definition.InstanceId;
                    state.CurrentHp = this.GetMaximumHealth(definition, state);
                    this.context.SiegeData.NpcStates?.Add(state);
                }
            }

            this.npcs.Add(new CastleSiegeNpcRuntime
            {
                Definition = definition,
                PersistedState = state,
                IsAlive = state is null || state.CurrentHp > 0,
            });
        }
    }

    /// <summary>
    /// Gets the entries of the NPCs of the monster number.
    /// </summary>
    /// <param name="monsterNumber">The monster number.</param>
    /// <returns>The entries.</returns>
    public IEnumerable<CastleSiegeNpcRuntime> GetNpcsByMonster(short monsterNumber) =>
        this.npcs.Where(npc => npc.Definition?.MonsterDefinition?.Number == monsterNumber);

    /// <summary>
    /// Finds the gate or statue of the monster number and instance id.
    /// </summary>
    /// <param name="npcNumber">The monster number.</param>
    /// <param name="npcIndex">The instance id.</param>
    /// <returns>The entry; <c>null</c> if there is no such defense structure.</returns>
    public CastleSiegeNpcRuntime? FindDefenseStructure(uint npcNumber, uint npcIndex) =>
        npcNumber is (uint)CastleSiegeGate.MonsterNumber or (uint)CastleSiegeStatue.MonsterNumber
            ? this.GetNpcsByMonster((short)npcNumber).FirstOrDefault(npc => npc.Definition?.InstanceId == npcIndex)
            : null;

    /// <summary>
    /// Gets the maximum health of a defense structure: the value of its life upgrade level.
    /// </summary>
    /// <param name="runtime">The entry.</param>
    /// <returns>The maximum health.</returns>
    public int GetMaximumHealth(CastleSiegeNpcRuntime runtime) =>
        runtime.Definition is { } definition ? this.GetMaximumHealth(definition, runtime.PersistedState) : 0;

    /// <summary>
    /// Gets the states of the defense structures of the monster number.
    /// </summary>
    /// <param name="monsterNumber">The monster number.</param>
    /// <returns>The states.</returns>
    public ValueTask<IReadOnlyList<CastleSiegeNpcInfo>> GetDefenseStructureSnapshotAsync(short monsterNumber)
    {
        IReadOnlyList<CastleSiegeNpcInfo> result = this.GetNpcsByMonster(monsterNumber)
            .Where(npc => npc.PersistedState is not null)
            .Select(npc =>
            {
                var state = npc.PersistedState!;
                var spawned = npc.SpawnedInstance as CastleSiegeAttackableNpc;
                return new CastleSiegeNpcInfo(
                    monsterNumber,
                    npc.Definition!.InstanceId,
                    state.DefenseLevel,
                    state.RegenLevel,
                    state.LifeLevel,
                    npc.IsAlive ? spawned?.Health ?? state.CurrentHp : 0,
                    spawned?.MaximumHealth ?? this.GetMaximumHealth(npc),
                    npc.Definition.SpawnX,
                    npc.Definition.SpawnY,
                    npc.IsAlive);
            })
            .ToList();
        return ValueTask.FromResult(result);
    }

    /// <summary>
    /// Spawns all NPCs which stand.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask SpawnAllAsync()
    {
        foreach (var npc in this.npcs.Where(npc => npc.IsAlive && npc.SpawnedInstance is null))
        {
            await this.RespawnAsync(npc).ConfigureAwait(false);
        }

        var gates = this.npcs.Select(npc => npc.SpawnedInstance).OfType<CastleSiegeGate>().ToList();
        foreach (var lever in this.npcs.Select(npc => npc.SpawnedInstance).OfType<CastleSiegeLever>())
        {
            lever.Gate = gates.MinBy(gate => gate.Position.EuclideanDistanceSquaredTo(lever.Position));
        }
    }

    /// <summary>
    /// Spawns the NPC anew on the siege map, at its configured position.
    /// </summary>
    /// <param name="runtime">The entry.</param>
    /// <returns>The task.</returns>
    public async ValueTask RespawnAsync(CastleSiegeNpcRuntime runtime)
    {
        if (this.intelligences.Remove(runtime, out var previousIntelligence))
        {
            previousIntelligence.Pause();
        }

        if (runtime.SpawnedInstance is NonPlayerCharacter previous)
        {
            await previous.DisposeAsync().ConfigureAwait(false);
            runtime.SpawnedInstance = null;
        }

        if (runtime.Definition is not { MonsterDefinition: { } monster } definition
            || this.context.Configuration.CastleSiegeMapDefinition is not { } mapDefinition
            || await this.context.Server.GetMapAsync((ushort)mapDefinition.Number).ConfigureAwait(false) is not { } map)
        {
            return;
        }

        var spawnArea = new MonsterSpawnArea
        {
            GameMap = mapDefinition,
            MonsterDefinition = monster,
            Direction = definition.Direction,
            Quantity = 1,
            X1 = definition.SpawnX,
            X2 = definition.SpawnX,
            Y1 = definition.SpawnY,
            Y2 = definition.SpawnY,
        };
        var maximumHealth = this.GetMaximumHealth(runtime);
        spawnArea.MaximumHealthOverride = maximumHealth;
        var health = runtime.PersistedState is { CurrentHp: > 0 } state ? state.CurrentHp : maximumHealth;
        var plugInManager = this.context.Server.PlugInManager;
        NonPlayerCharacter npc = monster.Number switch
        {
            CastleSiegeGate.MonsterNumber => new CastleSiegeGate(spawnArea, monster, map, maximumHealth, health, plugInManager),
            CastleSiegeStatue.MonsterNumber => new CastleSiegeStatue(spawnArea, monster, map, maximumHealth, health, this.GetRegeneration(runtime.PersistedState), plugInManager),
            CastleSiegeLever.MonsterNumber => new CastleSiegeLever(spawnArea, monster, map),
            CastleSiegeCrown.MonsterNumber => new CastleSiegeCrown(spawnArea, monster, map),
            CastleSiegeSwitch.FirstMonsterNumber or CastleSiegeSwitch.FirstMonsterNumber + 1 => new CastleSiegeSwitch(spawnArea, monster, map),
            CastleSiegeMachine.AttackMonsterNumber or CastleSiegeMachine.DefenseMonsterNumber => new CastleSiegeMachine(spawnArea, monster, map),
            _ => new NonPlayerCharacter(spawnArea, monster, map),
        };
        npc.Initialize();
        runtime.SpawnedInstance = npc;
        runtime.IsAlive = true;
        if (runtime.PersistedState is { } persisted && npc is CastleSiegeAttackableNpc attackable)
        {
            persisted.CurrentHp = attackable.Health;
        }

        await map.AddAsync(npc).ConfigureAwait(false);
        CastleSiegeNpcIntelligenceBase? intelligence = npc switch
        {
            CastleSiegeCrown => new CastleSiegeCrownIntelligence(this.context),
            CastleSiegeSwitch => new CastleSiegeSwitchIntelligence(this.context),
            CastleSiegeStatue => new CastleSiegeStatueIntelligence(),
            CastleSiegeGate => new CastleSiegeGateIntelligence(),
            CastleSiegeLever => new CastleSiegeLeverIntelligence(),
            CastleSiegeMachine => new CastleSiegeMachineIntelligence(),
            _ => null,
        };
        if (intelligence is not null)
        {
            intelligence.Npc = npc;
            this.intelligences[runtime] = intelligence;
            intelligence.Start();
        }
    }

    /// <summary>
    /// Writes the health of the spawned defense structures into their persisted states.
    /// </summary>
    public void StoreStates()
    {
        foreach (var npc in this.npcs)
        {
            if (npc.PersistedState is { } state && npc.SpawnedInstance is CastleSiegeAttackableNpc attackable)
            {
                npc.IsAlive = attackable.IsAlive;
                state.CurrentHp = attackable.IsAlive ? attackable.Health : 0;
            }
        }
    }

    private int GetMaximumHealth(CastleSiegeNpcDefinition definition, CastleSiegeNpcState? state)
    {
        var number = definition.MonsterDefinition?.Number ?? 0;
        var upgraded = this.context.Configuration.GetUpgrades(number, CastleSiegeUpgradeType.MaxLife)?.GetValue(state?.LifeLevel ?? 0);
        return upgraded ?? (int)(definition.MonsterDefinition?.Attributes?.FirstOrDefault(a => a.AttributeDefinition == Stats.MaximumHealth)?.Value ?? 0);
    }

    private int GetRegeneration(CastleSiegeNpcState? state) =>
        this.context.Configuration.GetUpgrades(CastleSiegeStatue.MonsterNumber, CastleSiegeUpgradeType.LifeRegeneration)?.GetValue(state?.RegenLevel ?? 0) ?? 0;
}
