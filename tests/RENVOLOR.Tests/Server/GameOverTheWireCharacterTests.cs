/*
 * Checks that game-master chat commands, an NPC's window and the vault each send their message to
 * the client. The character is created, made a game master in the database and given an empty
 * vault, and only then enters again. A merchant definition with number 251 is added to the running
 * configuration, so the /npc command and the npc step both refer to it.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The game over the wire, as <see cref="GameOverTheWireTests"/> starts it: what the views of the character, an NPC's
/// window and the vault send the client.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireCharacterTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task AGameMastersLevelStatPointNpcWindowAndVaultReachTheClient()
    {
        // The status is written while the character is offline, and the later entry with create
        // false loads it.
        await (await this._wire.EnterWorldAsync("viewer", "Viewer")).DisposeAsync();
        await this._wire.UpdateCharacterAsync("Viewer", character => character.CharacterStatus = CharacterStatus.GameMaster);
        var context = this._wire.GameServer.Context;
        using (var persistence = context.PersistenceContextProvider.CreateNewPlayerContext(context.Configuration))
        {
            (await persistence.GetAccountByLoginNameAsync("viewer"))!.Vault = persistence.CreateNew<ItemStorage>();
            Assert.True(await persistence.SaveChangesAsync());
        }

        using (var configuration = context.PersistenceContextProvider.CreateNewContext())
        {
            var merchant = configuration.CreateNew<MonsterDefinition>();
            (merchant.Number, merchant.Designation, merchant.ObjectKind, merchant.NpcWindow) = (251, "Merchant", NpcObjectKind.PassiveNpc, NpcWindow.Merchant);
            context.Configuration.Monsters.Add(merchant);
        }

        await using var client = await this._wire.EnterWorldAsync("viewer", "Viewer", create: false);

        // /setlevel 10 answers with 0 level-up points and /setleveluppoints gives 5, which
        // /addstat str 5 spends down to 0. The resulting strength is matched as any number.
        await client.SendStepAsync("chat:/setlevel 10 Viewer");
        Assert.Equal("Message (4): level: 10, level-up points 0", await GameOverTheWireTests.ReceiveAsync(client, "Message (4): level"));
        await client.SendStepAsync("chat:/setleveluppoints 5 Viewer");
        Assert.Equal("Message (4): stats: level 10, experience 0, level-up points 5", await GameOverTheWireTests.ReceiveAsync(client, "Message (4): stats"));
        await client.SendStepAsync("chat:/addstat str 5");
        Assert.Matches(@"^Message \(4\): stat increased: Base Strength \+5 = \d+, level-up points 0$", await GameOverTheWireTests.ReceiveAsync(client, "Message (4): stat increased"));
        // Talking to NPC 251 after /npc 251 answers with the definition's designation and number.
        await client.SendStepAsync("chat:/npc 251");
        await client.SendStepAsync("npc:251");
        Assert.Equal("Message (4): NPC window: Merchant (NPC 251)", await GameOverTheWireTests.ReceiveAsync(client, "Message (4): NPC"));
        await client.SendStepAsync("chat:/openwarehouse");
        Assert.Equal("Message (4): vault: empty", await GameOverTheWireTests.ReceiveAsync(client, "Message (4): vault"));
    }
}
