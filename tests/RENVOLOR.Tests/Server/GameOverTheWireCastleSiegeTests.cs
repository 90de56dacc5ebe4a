/*
 * Exercises castle siege requests over real client connections against one siege context, which
 * SiegeAsync builds the first time and later tests reuse. SiegeAsync places Keeper and Raider at
 * 130,130 on map 0 and gives each a guild with itself as master. It stores siege data naming
 * Keeper's guild as owner and Raider's as an attacker, and configures gate, lever and guardsman
 * NPCs near that spot. It then activates the siege plugins, waits until the NPCs have spawned and
 * force-starts the siege. Each test talks to an NPC, sends a siege step and checks the message
 * text along with the gate, money or registration on the server.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.Interfaces;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// The castle siege requests over the wire (F2 70 to 74), on a siege whose castle the guild of Keeper holds and which
/// the guild of Raider attacks: the gate lever, the siege command, the defense structure's buy, list and repair, and the
/// registration at the guardsman (F2 75, 76).
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireCastleSiegeTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    private RENVOLOR.GameServer.GameServer GameServer => this._wire.GameServer;

    [DatabaseFact]
    public async Task ADefenderOperatesTheGateAtItsLeverAnAttackerIsRefusedAndACommandReachesOnlyItsSide()
    {
        var siege = await this.SiegeAsync();
        await using var keeper = await this._wire.EnterWorldAsync("keeper", "Keeper", create: false);
        await using var raider = await this._wire.EnterWorldAsync("raider", "Raider", create: false);
        // Looks up the runtime entry and spawned NPC of gate instance 1. The messages below name
        // the gate by this Id.
        var gate = (CastleSiegeGate)siege.NpcController.FindDefenseStructure((uint)CastleSiegeGate.MonsterNumber, 1)!.SpawnedInstance!;

        // Talking to NPC 219 answers with the gate's Id, its lever value and whether the gate is
        // open. gate:1 and gate:0 then open and close it for the owner's master.
        await keeper.SendStepAsync("npc:219");
        Assert.Equal($"Message (4): castle siege: gate {gate.Id} (lever 0): closed", await ReceiveAsync(keeper, "Message (4): castle siege: gate"));
        await keeper.SendStepAsync("gate:1");
        Assert.Equal($"Message (4): castle siege: gate {gate.Id} (lever 1): open", await ReceiveAsync(keeper, "Message (4): castle siege: gate"));
        await keeper.SendStepAsync("gate:0");
        Assert.Equal($"Message (4): castle siege: gate {gate.Id} (lever 0): closed", await ReceiveAsync(keeper, "Message (4): castle siege: gate"));
        // Raider goes through the same NPC first. Its gate:1 is refused with a message, and the
        // gate stays closed.
        await raider.SendStepAsync("npc:219");
        await raider.SendStepAsync("gate:1");
        Assert.Equal("Message (1): Only the defense operates the gate.", await ReceiveAsync(raider, "Message (1)"));
        Assert.False(gate.IsOpen);

        // The four arguments are the group, x, y and a command value. The defender's value 1 comes
        // back as Defend to group 2 at 130,140, and the attacker's value 0 as Attack to group 0 at
        // 131,141.
        await keeper.SendStepAsync("siegecommand:2:130:140:1");
        Assert.Equal("Message (4): castle siege: command Defend to group 2 at 130,140", await ReceiveAsync(keeper, "Message (4): castle siege: command"));
        await raider.SendStepAsync("siegecommand:0:131:141:0");
        Assert.Equal("Message (4): castle siege: command Attack to group 0 at 131,141", await ReceiveAsync(raider, "Message (4): castle siege: command"));
    }

    [DatabaseFact]
    public async Task TheOwnersMasterBuysADestroyedGateWithEnoughMoneyListsItAndRepairsIt()
    {
        var siege = await this.SiegeAsync();
        await using var keeper = await this._wire.EnterWorldAsync("keeper", "Keeper", create: false);
        var player = (await this.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Keeper");
        // Marks the gate dead with zero persisted health, so it qualifies for a buy.
        var runtime = siege.NpcController.FindDefenseStructure((uint)CastleSiegeGate.MonsterNumber, 1)!;
        (runtime.IsAlive, runtime.PersistedState!.CurrentHp) = (false, 0); // as the siege's kill leaves a gate
        // With all money removed, the first buy fails with InsufficientMoney.
        player.TryRemoveMoney(player.Money);

        await keeper.SendStepAsync("siegebuy:277:1");
        Assert.Equal("Message (4): castle siege: buy of 277/1: InsufficientMoney", await ReceiveAsync(keeper, "Message (4): castle siege: buy"));
        // The 10,000 added covers the GateBuyPrice of 5,000 set in SiegeAsync.
        player.TryAddMoney(10_000);
        await keeper.SendStepAsync("siegebuy:277:1");
        Assert.Equal("Message (4): castle siege: buy of 277/1: Success", await ReceiveAsync(keeper, "Message (4): castle siege: buy"));
        await keeper.SendStepAsync("siegelist:277");
        // The bought gate is alive again at its spawn point 134,132, with the 1000 health of the
        // level-0 GateLifeUpgrades entry.
        Assert.Equal("Message (4): castle siege: defense structures: 277/1 alive health 1000/1000 at 134,132", await ReceiveAsync(keeper, "Message (4): castle siege: defense"));

        ((CastleSiegeGate)runtime.SpawnedInstance!).Attributes[Stats.CurrentHealth] = 400;
        await keeper.SendStepAsync("siegerepair:277:1");
        Assert.Equal("Message (4): castle siege: repair of 277/1: Success, health 1000/1000", await ReceiveAsync(keeper, "Message (4): castle siege: repair"));
        // The money left is traced from both costs: 10,000 minus the 5,000 buy, minus 600 missing
        // health times the repair cost of 2 (1,200), gives 3,800.
        Assert.Equal(10_000 - 5_000 - (600 * 2), player.Money);
    }

    [DatabaseFact]
    public async Task AMasterBelowTheMinimumLevelIsRefusedARegisteredGuildHandsInMarksAndAttacksAtTheSiegesStart()
    {
        var siege = await this.SiegeAsync();
        // The siege context is shared with the other tests, so it is moved back to Remain until
        // DateTime.MaxValue here. The siege is force-started again further down.
        await siege.ChangeStateAsync(CastleSiegeState.Remain, DateTime.MaxValue); // the registration is open while the siege isn't running
        // Bidder is created by entering once. While offline it is moved to the siege map at
        // 130,130 and made master of the guild Bidders, and only then does it enter for the test.
        await (await this._wire.EnterWorldAsync("bidder", "Bidder")).DisposeAsync();
        await this._wire.UpdateCharacterAsync("Bidder", character => (character.CurrentMap, character.PositionX, character.PositionY) = (siege.Configuration.CastleSiegeMapDefinition, 130, 130));
        await AddGuildAsync(this._wire, "Bidder");
        await using var bidder = await this._wire.EnterWorldAsync("bidder", "Bidder", create: false);
        var player = await this._wire.PlayerAsync("Bidder");
        // Level 1 is below RegisterMinLevel 2, so the first registration is refused, and the
        // answer states the level needed.
        player.Attributes![Stats.Level] = 1;
        await bidder.SendStepAsync("npc:224");
        await bidder.SendStepAsync("siegeregister");
        Assert.Equal("Message (1): siege registration: refused, level 2 needed", await ReceiveAsync(bidder, "Message (1): siege"));
        player.Attributes[Stats.Level] = 2;
        await bidder.SendStepAsync("siegeregister");
        // At level 2 the guild registers and receives number 1.
        Assert.Equal("Message (1): siege registration: Bidders registered as number 1", await ReceiveAsync(bidder, "Message (1): siege"));
        // The inventory must have room for a Sign of Lord and must hold exactly one. Its slot is
        // sent with siegemark, and the answer counts 1 mark.
        Assert.True(await player.CanReceiveItemAsync(siege.Configuration.SignOfLordItemDefinition!));
        await bidder.SendStepAsync("siegemark:" + player.Inventory!.Items.Single(i => i.Definition == siege.Configuration.SignOfLordItemDefinition).ItemSlot);
        Assert.Equal("Message (1): siege registration: Bidders has 1 marks", await ReceiveAsync(bidder, "Message (1): siege"));

        // Starting the siege with Bidders registered makes Bidder an attacker. Its gate request is
        // refused as Raider's was, and its command comes back as Attack.
        await siege.ForceStartAsync(DateTime.UtcNow);
        await bidder.SendStepAsync("npc:219");
        await bidder.SendStepAsync("gate:1");
        Assert.Equal("Message (1): Only the defense operates the gate.", await ReceiveAsync(bidder, "Message (1)"));
        await bidder.SendStepAsync("siegecommand:0:131:141:0");
        Assert.Equal("Message (4): castle siege: command Attack to group 0 at 131,141", await ReceiveAsync(bidder, "Message (4): castle siege: command"));
    }

    /// <summary>Makes the character the master of a new guild, named after it ("Keeper" of "Keepers").</summary>
    internal static async Task<Guid> AddGuildAsync(GameOverTheWireTests wire, string characterName)
    {
        var provider = wire.GameServer.Context.PersistenceContextProvider;
        using var players = provider.CreateNewPlayerContext(wire.GameServer.Context.Configuration);
        // Loads the character through its account in a player context. Only the character's Id is
        // used below.
        var character = (await players.GetAccountByCharacterNameAsync(characterName)).Characters.Single(c => c.Name == characterName);
        // The guild and its member are created and saved in a separate context.
        using var context = provider.CreateNewContext();
        var guild = context.CreateNew<RENVOLOR.DataModel.Entities.Guild>();
        (guild.Name, guild.Logo, guild.Notice) = (characterName + "s", new byte[32], string.Empty);
        var member = context.CreateNew<GuildMember>();
        // Sets the member's Id by reflection to the character's Id, so the member entry carries
        // the character's identity.
        member.GetType().GetProperty("Id")!.SetValue(member, character.Id);
        member.Status = GuildPosition.GuildMaster;
        guild.Members.Add(member);
        await context.SaveChangesAsync();
        // The returned guild id is what SiegeAsync stores as the owner or attacker.
        return guild.Id;
    }

    /// <summary>
    /// The siege on Lorencia, loaded and running once for the server: a gate (instance 1, at 134,132) and its lever
    /// next to the characters, the registration guardsman (224) too (registering from level 2, one member, one attacker); the castle held by the guild of Keeper (its master), attacked by that of Raider.
    /// </summary>
    private async Task<CastleSiegeContext> SiegeAsync()
    {
        // Once a test has built the siege, later tests get the same running context, so changes to
        // the gate and the siege state carry over between tests.
        if (this.GameServer.Context.GetCastleSiegeContext() is { } running)
        {
            return running;
        }

        var lorencia = this.GameServer.Context.Configuration.Maps.Single(m => m.Number == 0);
        var guilds = new Dictionary<string, Guid>();
        foreach (var name in new[] { "Keeper", "Raider" })
        {
            // Each character is created by entering once and leaving. It is then moved in the
            // database to 130,130 on Lorencia, next to the NPC spawns.
            await (await this._wire.EnterWorldAsync(name.ToLowerInvariant(), name)).DisposeAsync();
            await this._wire.UpdateCharacterAsync(name, character => (character.CurrentMap, character.PositionX, character.PositionY) = (lorencia, 130, 130));
            guilds[name] = await AddGuildAsync(this._wire, name);
        }

        // The siege data has Keeper's guild owning and occupying the castle. Raider's guild is
        // listed as an alliance master on side value 5.
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewTypedContext(typeof(CastleSiegeData), false, this.GameServer.Context.Configuration))
        {
            var data = context.CreateNew<CastleSiegeData>();
            (data.OwnerGuildId, data.IsOccupied) = (guilds["Keeper"], true);
            var attackers = context.CreateNew<CastleSiegeGuild>();
            (attackers.GuildId, attackers.GuildName, attackers.Side, attackers.IsAllianceMaster) = (guilds["Raider"], "Raiders", (CastleSiegeJoinSide)5, true);
            data.Guilds.Add(attackers);
            await context.SaveChangesAsync();
        }

        var sign = default(ItemDefinition);
        // The Sign of Lord definition is saved into the stored configuration and added to the
        // running one. The siege configuration below refers to the same object.
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewConfigurationContext())
        {
            sign = context.CreateNew<ItemDefinition>();
            (sign.Name, sign.Group, sign.Number, sign.Width, sign.Height, sign.Durability) = ("Sign of Lord", 14, 21, 1, 1, 255);
            (await context.GetAsync<GameConfiguration>()).Single().Items.Add(sign);
            this.GameServer.Context.Configuration.Items.Add(sign);
            await context.SaveChangesAsync();
        }

        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewConfigurationContext())
        {
            // The buy price of 5,000 and the repair cost of 2 per health point are the figures the
            // money test computes with. Registration needs level 2, one member and one
            // attacking-guild slot.
            var configuration = context.CreateNew<CastleSiegeConfiguration>();
            (configuration.Enabled, configuration.CastleSiegeMapDefinition, configuration.GateBuyPrice, configuration.GateRepairCostPerHealthPoint) = (true, lorencia, 5_000, 2);
            (configuration.RegisterMinLevel, configuration.RegisterMinMembers, configuration.SignOfLordItemDefinition, configuration.MaxAttackingGuilds) = (2, 1, sign, 1);
            var life = context.CreateNew<CastleSiegeUpgradeDefinition>();
            (life.Level, life.Value) = (0, 1000);
            configuration.GateLifeUpgrades.Add(life);
            // Creates three NPCs, each as instance 1: the gate at 134,132, the lever at 132,130
            // and monster 224 at 128,130. Only the gate is marked to be persisted, and the buy
            // test uses its PersistedState.
            foreach (var (number, x, y) in new[] { (CastleSiegeGate.MonsterNumber, 134, 132), (CastleSiegeLever.MonsterNumber, 132, 130), ((short)224, 128, 130) })
            {
                var monster = context.CreateNew<MonsterDefinition>();
                (monster.Number, monster.Designation) = (number, "Siege " + number);
                var npc = context.CreateNew<CastleSiegeNpcDefinition>();
                (npc.MonsterDefinition, npc.InstanceId, npc.IsPersistedToDatabase, npc.SpawnX, npc.SpawnY) = (monster, 1, number == CastleSiegeGate.MonsterNumber, (byte)x, (byte)y);
                configuration.NpcDefinitions.Add(npc);
            }

            // The siege configuration is assigned only to the running configuration, and this
            // context is not saved.
            this.GameServer.Context.Configuration.CastleSiegeConfiguration = configuration;
        }

        // The siege plugin and both NPC talk plugins are activated by their type GUIDs once the
        // configuration is in place.
        this.GameServer.Context.PlugInManager.ActivatePlugIn(typeof(CastleSiegePlugIn).GUID);
        this.GameServer.Context.PlugInManager.ActivatePlugIn(typeof(CastleSiegeLeverTalkPlugIn).GUID);
        this.GameServer.Context.PlugInManager.ActivatePlugIn(typeof(CastleSiegeRegistrationGuardsmanTalkPlugIn).GUID);

        // The periodic task loads the siege and spawns its NPCs; the panel's force start begins the siege.
        await DuelPathTests.WaitAsync(() => this.GameServer.Context.GetCastleSiegeContext()?.NpcController.Npcs.All(npc => npc.SpawnedInstance is not null) == true);
        var siege = this.GameServer.Context.GetCastleSiegeContext()!;
        await siege.ForceStartAsync(DateTime.UtcNow);
        return siege;
    }
}
