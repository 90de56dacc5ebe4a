/*
 * Tests renaming a character and a vault PIN. A rename to a name taken by another character of the
 * same account is refused, while one to a free name is accepted and the new name can then be
 * selected. The account safety plug-in sets a PIN only with the right password, locks the vault at
 * the next entry, and unlocks it only with that PIN.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The game over the wire, as <see cref="GameOverTheWireTests"/> starts it: a character's rename and the vault's PIN.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireRenameAndVaultTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task ACharacterIsRenamedButNotToATakenName()
    {
        // Only logging in, not entering the world, leaves the client at character selection, where
        // creating and renaming happen.
        await using var client = await this._wire.LogInAsync("renamer");
        foreach (var name in new[] { "Oldname", "Taken" })
        {
            await client.SendStepAsync("create:0:" + name);
            await GameOverTheWireTests.ReceiveAsync(client, $"Character {name} created");
        }

        await client.SendStepAsync("rename:Oldname:Taken");
        // Result 1 answers a taken name and result 0 a successful rename.
        Assert.Equal("Character Oldname renamed to Taken: result 1", await GameOverTheWireTests.ReceiveAsync(client, "Character Oldname renamed"));
        await client.SendStepAsync("rename:Oldname:Newname");
        Assert.Equal("Character Oldname renamed to Newname: result 0", await GameOverTheWireTests.ReceiveAsync(client, "Character Oldname renamed"));
        // After the rename, the character list comes back with the new name.
        Assert.Contains("{\"name\":\"Newname\"", await GameOverTheWireTests.ReceiveAsync(client, "Characters"));
        await client.SendStepAsync("select:Newname");
        Assert.StartsWith("Newname entered the world", await GameOverTheWireTests.ReceiveAsync(client, "Newname entered"));
    }

    [DatabaseFact]
    public async Task APinSetWithThePasswordLocksTheVaultAtTheNextEntryAndOnlyItUnlocksIt()
    {
        var context = this._wire.GameServer.Context;
        context.PlugInManager.ActivatePlugIn(typeof(AccountSafetyPlugIn).GUID);
        AccountSafetyPlugIn.Get(context)!.Configuration = new AccountSafetyConfiguration { FileName = string.Empty };
        await using (var client = await this._wire.EnterWorldAsync("pinner", "Pinner"))
        {
            // The second value is checked as the account's password: "wrong" is refused and
            // "secret" sets the PIN.
            await client.SendStepAsync("vaultpin:1234:wrong");
            Assert.Equal("Message (4): vault lock: SetPinFailedBecauseLock", await GameOverTheWireTests.ReceiveAsync(client, "Message (4): vault lock"));
            await client.SendStepAsync("vaultpin:1234:secret");
            Assert.Equal("Message (4): vault lock: Unlocked", await GameOverTheWireTests.ReceiveAsync(client, "Message (4): vault lock"));
        }

        // Waits until the first session has fully left, because the lock only applies when the
        // player enters again.
        while (this._wire.GameServer.CurrentConnections > 0)
        {
            await Task.Delay(50);
        }

        await using var again = await this._wire.EnterWorldAsync("pinner", "Pinner", create: false);
        var player = (await context.GetPlayersAsync()).Single(p => p.Name == "Pinner");
        Assert.True(player.IsVaultLocked);
        // A wrong PIN keeps the vault locked, and only 1234, the PIN that was set, unlocks it.
        await again.SendStepAsync("vaultunlock:9999");
        Assert.Equal("Message (4): vault lock: UnlockFailedByWrongPin", await GameOverTheWireTests.ReceiveAsync(again, "Message (4): vault lock"));
        Assert.True(player.IsVaultLocked);
        await again.SendStepAsync("vaultunlock:1234");
        Assert.Equal("Message (4): vault lock: Unlocked", await GameOverTheWireTests.ReceiveAsync(again, "Message (4): vault lock"));
        Assert.False(player.IsVaultLocked);
    }
}
