using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Places the NPC of the given number at the position of the calling game master, e.g. "/npc 240".
/// The NPC stays until the map is disposed.
/// </summary>
[PlugIn]
[Guid("9F3A62C8-D41E-4B07-95A3-E28C7B1D0F46")]
[Display(Name = "NPC Command", Description = "Places an NPC at the own position, e.g. \"/npc 240\".")]
[ChatCommandHelp(Command, typeof(Arguments), CharacterStatus.GameMaster)]
public class NpcChatCommandPlugIn : ChatCommandPlugInBase<NpcChatCommandPlugIn.Arguments>
{
    private const string Command = "/npc";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.GameMaster;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, Arguments arguments)
    {
        if (!short.TryParse(arguments.NpcId, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
            || player.GameContext.Configuration.Monsters.FirstOrDefault(m => m.Number == number) is not { } definition)
        {
            await player.ShowBlueMessageAsync($"No NPC with the number '{arguments.NpcId}'.").ConfigureAwait(false);
            return;
        }

        if (player.CurrentMap is not { } map)
        {
            return;
        }

        var position = player.Position;
        var area = new MonsterSpawnArea
        {
            GameMap = map.Definition,
            MonsterDefinition = definition,
            SpawnTrigger = SpawnTrigger.OnceAtEventStart,
            Quantity = 1,
            X1 = position.X,
            X2 = position.X,
            Y1 = position.Y,
            Y2 = position.Y,
        };

        var npc = new NonPlayerCharacter(area, definition, map);
        npc.Initialize();
        await map.AddAsync(npc).ConfigureAwait(false);
        await player.ShowBlueMessageAsync($"NPC {number} placed at {position.X}, {position.Y}.").ConfigureAwait(false);
    }

    /// <summary>
    /// The arguments of the command.
    /// </summary>
    public class Arguments : ArgumentsBase
    {
        /// <summary>
        /// Gets or sets the number of the NPC.
        /// </summary>
        public string? NpcId { get; set; }
    }
}
