/*
 * Checks chat delivery over real client connections: chat lines to nearby players, whispers to
 * online and offline characters, the banned-words plugin's censoring and blocking, and the spam
 * limit. Most tests first create their characters and move them to 140,126 with
 * PlaceSideBySideAsync, then enter with create false so that the characters see each other. The
 * banned-words tests activate the plugin and deactivate it in finally, so the filter does not
 * carry over to the other tests on the shared server.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.BannedWords;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// Chat over the wire, with two stand-in game clients in the world on the same map of the started server: chat lines,
/// whispers (to a character in the world and to an offline one), the banned-words filter and the spam guard.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireChatTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task AChatLineReachesThePlayersAroundAndTheSender()
    {
        await this.PlaceSideBySideAsync(("speaker", "Speaker"), ("hearer", "Hearer"));
        await using var speaker = await this._wire.EnterWorldAsync("speaker", "Speaker", create: false);
        await using var hearer = await this._wire.EnterWorldAsync("hearer", "Hearer", create: false);

        await speaker.SendStepAsync("chat:hello there");

        // Both the hearer and the speaker receive the line, described as chat type 0.
        Assert.Equal("Chat (0) Speaker: hello there", await ReceiveAsync(hearer, "Chat"));
        Assert.Equal("Chat (0) Speaker: hello there", await ReceiveAsync(speaker, "Chat"));
    }

    [DatabaseFact]
    public async Task AWhisperReachesTheReceiverInTheWorldOrIsHandedOverWhenTheReceiverEnters()
    {
        // Sleeper exists but is offline. Waiting until the server counts no connections makes sure
        // its session has ended before the whisper.
        await (await this._wire.EnterWorldAsync("sleeper", "Sleeper")).DisposeAsync();
        await this.WaitUntilAllLeftAsync();
        await using var sender = await this._wire.EnterWorldAsync("whisperer", "Whisperer");
        await using var receiver = await this._wire.EnterWorldAsync("receiver", "Receiver");

        await sender.SendStepAsync("whisper:Receiver:only for you");
        Assert.Equal("Chat (1) Whisperer: only for you", await ReceiveAsync(receiver, "Chat"));
        // A whisper to an offline character is stored, and the sender is told so. Sleeper receives
        // it on entering, within 15 seconds, and only the start and end of the line are checked.
        await sender.SendStepAsync("whisper:Sleeper:wake up");
        Assert.Equal("Message (1): Offline whisper stored: Sleeper", await ReceiveAsync(sender, "Message (1)"));

        await using var sleeper = await this._wire.EnterWorldAsync("sleeper", "Sleeper", create: false);
        var handedOver = await ReceiveAsync(sleeper, "Chat", TimeSpan.FromSeconds(15));
        Assert.StartsWith("Chat (1) Whisperer: ", handedOver);
        Assert.EndsWith("wake up", handedOver);
    }

    [DatabaseFact]
    public async Task BannedWordsAreCensoredOrRefusedInChatAndInCharacterNames()
    {
        var context = this._wire.GameServer.Context;
        context.PlugInManager.ActivatePlugIn(typeof(BannedWordsPlugIn).GUID);
        var filter = BannedWordsPlugIn.Get(context);
        // With one English word listed and ChatAction not yet changed, the word is replaced by ten
        // asterisks, one for each of its ten letters.
        filter.Configuration = new BannedWordsConfiguration { EnglishWords = ["pszorkword"], VietnameseWords = [] };
        try
        {
            await this.PlaceSideBySideAsync(("rude", "Rude"), ("polite", "Polite"));
            await using var rude = await this._wire.EnterWorldAsync("rude", "Rude", create: false);
            await using var hearer = await this._wire.EnterWorldAsync("polite", "Polite", create: false);

            await rude.SendStepAsync("chat:you pszorkword");
            Assert.Equal("Chat (0) Rude: you **********", await ReceiveAsync(hearer, "Chat"));
            // With Block, the whole line is refused and the sender gets a message, while a clean
            // line still reaches the hearer.
            filter.Configuration.ChatAction = BannedWordChatAction.Block;
            await rude.SendStepAsync("chat:you pszorkword again");
            Assert.Equal("Message (1): Your message contains restricted words and was not sent.", await ReceiveAsync(rude, "Message (1)"));
            await rude.SendStepAsync("chat:fine words");
            Assert.Equal("Chat (0) Rude: fine words", await ReceiveAsync(hearer, "Chat"));

            // A login that has not entered the world tries to create a character named with the
            // banned word. The refusal message arrives before the failed creation result.
            await using var naming = await this._wire.LogInAsync("naming");
            await naming.SendStepAsync("create:0:pszorkword");
            Assert.Equal("Message (1): This character name contains restricted words.", await ReceiveAsync(naming, "Message (1)"));
            Assert.Equal("Character pszorkword created: False", await ReceiveAsync(naming, "Character pszorkword"));
        }
        finally
        {
            // Runs even when an assertion fails, so the filter stays off for the other tests.
            context.PlugInManager.DeactivatePlugIn(typeof(BannedWordsPlugIn).GUID);
        }
    }

    [DatabaseFact]
    public async Task AChatLineWithAnEmojiIsCensoredWhenDiacriticsAreIgnored()
    {
        var context = this._wire.GameServer.Context;
        context.PlugInManager.ActivatePlugIn(typeof(BannedWordsPlugIn).GUID);
        var filter = BannedWordsPlugIn.Get(context);
        // With IgnoreVietnameseDiacritics on, a line holding a surrogate-pair emoji is still
        // matched: the emoji is kept and the word is masked.
        filter.Configuration = new BannedWordsConfiguration { EnglishWords = ["pszorkword"], VietnameseWords = [], IgnoreVietnameseDiacritics = true };
        try
        {
            await this.PlaceSideBySideAsync(("smiler", "Smiler"), ("smilehear", "SmileHear"));
            await using var smiler = await this._wire.EnterWorldAsync("smiler", "Smiler", create: false);
            await using var hearer = await this._wire.EnterWorldAsync("smilehear", "SmileHear", create: false);

            await smiler.SendStepAsync("chat:hi \U0001F600 pszorkword");
            Assert.Equal("Chat (0) Smiler: hi \U0001F600 **********", await ReceiveAsync(hearer, "Chat"));
        }
        finally
        {
            context.PlugInManager.DeactivatePlugIn(typeof(BannedWordsPlugIn).GUID);
        }
    }

    [DatabaseFact]
    public async Task ChatLinesPastTheSpamGuardsLimitDontReachOthersButAGameMastersDo()
    {
        await this.PlaceSideBySideAsync(("spammer", "Spammer"), ("gmspam", "GmSpam"), ("spamhearer", "SpamHearer"));
        await this._wire.UpdateCharacterAsync("GmSpam", character => character.CharacterStatus = CharacterStatus.GameMaster);
        await using var spammer = await this._wire.EnterWorldAsync("spammer", "Spammer", create: false);
        await using var master = await this._wire.EnterWorldAsync("gmspam", "GmSpam", create: false);
        await using var hearer = await this._wire.EnterWorldAsync("spamhearer", "SpamHearer", create: false);

        // Each of the two senders sends 4 lines. The hearer collects 7: 3 from Spammer, whose last
        // line is held back with a warning, and all 4 from the game master.
        foreach (var client in new[] { spammer, master })
        {
            for (var line = 0; line < 4; line++)
            {
                await client.SendStepAsync("chat:buy gold");
            }
        }

        Assert.Equal("Message (1): Chat spam warning.", await ReceiveAsync(spammer, "Message (1)"));
        var heard = new List<string>();
        for (var line = 0; line < 7; line++)
        {
            heard.Add(await ReceiveAsync(hearer, "Chat"));
        }

        Assert.Equal((3, 4), (heard.Count(h => h == "Chat (0) Spammer: buy gold"), heard.Count(h => h == "Chat (0) GmSpam: buy gold")));
    }

    /// <summary>
    /// Creates the characters and places them in the middle of the home spawn area, so that they see each other when
    /// they enter (the spawn area is wider than the range in which players see each other).
    /// </summary>
    private async Task PlaceSideBySideAsync(params (string Login, string Name)[] characters)
    {
        foreach (var (login, name) in characters)
        {
            // Entering and leaving creates the character, and its position is then written while
            // it is offline.
            await (await this._wire.EnterWorldAsync(login, name)).DisposeAsync();
            await this._wire.UpdateCharacterAsync(name, character => (character.PositionX, character.PositionY) = (140, 126));
        }
    }

    private async Task WaitUntilAllLeftAsync()
    {
        // Polls every 50 ms, with no time limit, until the server counts no open connections.
        while (this._wire.GameServer.CurrentConnections > 0)
        {
            await Task.Delay(50);
        }
    }
}
